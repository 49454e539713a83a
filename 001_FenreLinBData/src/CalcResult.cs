/*
 * Wraps one calculator output: a DataBuffer sized from the given scans, rate and channels, a title
 * stamped with the time, and the Y range to draw it with. DrawResult attaches the result to a
 * DataGraph. It first detaches whatever CalcResult was attached there, which writes that result's
 * scale back into its draw settings and removes its menu items. All drawing changes happen between
 * SuspendDrawing and ResumeDrawing, and the data is drawn after that. SaveAs writes the buffer as
 * ASCII to the caller's stream.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FenreLin.BData
{
	public class CalcResultDrawSettings
	{
		private double m_Ymin;
		public double Ymin
		{
			get { return m_Ymin; }
			set { m_Ymin = value; }
		}

		private double m_Ymax;
		public double Ymax
		{
			get { return m_Ymax; }
			set { m_Ymax = value; }
		}

		public CalcResultDrawSettings(double ymin, double ymax)
		{
			m_Ymin = ymin;
			m_Ymax = ymax;
		}
	}


	public class CalcResult
	{
		private Calculator m_Calculator;
		public Calculator Calculator
		{
			get { return m_Calculator; }
		}


		private DataBuffer m_DataBuffer;

		private DateTime m_DateTime;

		private string m_Title;
		public string Title
		{
			get { return m_Title; }
			set { m_Title = value; }
		}

		public DataBuffer DataBuffer
		{
			get { return m_DataBuffer; }
			set { m_DataBuffer = value; }
		}

		private CalcResultDrawSettings m_DrawSettings;

		public CalcResultDrawSettings DrawSettings
		{
			get { return m_DrawSettings; }
			set { m_DrawSettings = value; }
		}

		public CalcResult(Calculator calculator, DateTime dateTime, string unitName, long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos, CalcResultDrawSettings drawSettings)
		{
			m_Calculator = calculator;
			m_DateTime = dateTime;

			m_DataBuffer = new DataBuffer(calculator.Name, unitName, sizeInScans, sampleRate, channelInfos);
            m_DrawSettings = drawSettings;

			// Must follow the assignments of m_Calculator and m_DateTime, because the title is
			// built from the calculator's title and the stored time.
			CreateTitle(dateTime);

            // this creates DataBufferView for results
			new DataBufferView(m_DataBuffer);
		}

		public string CreateFileName()
		{
			string fileName = m_Calculator.Title;
			// The time is written as year, month, day, underscore, then 24-hour hours, minutes,
			// seconds, so the name has no colons and sorts by time.
			fileName += "_" + m_DateTime.ToString("yyyyMMdd_HHmmss");
			return fileName;


		}

		private void CreateTitle(DateTime dateTime)
		{
			m_Title = m_Calculator.Title;
			m_Title += " - " + m_DateTime.ToString();
		}

		public void SaveAs(Stream fileStream)
		{
            this.DataBuffer.SaveToAsciiFile(fileStream);
		}

		public void DrawResult(DataGraph dataGraph)
		{
			dataGraph.SuspendDrawing();

			ConnectToDataGraph(dataGraph);
			dataGraph.ResetDataGraph();
			dataGraph.LabelsControl.AdjustWidth(0);
			dataGraph.Title.Text = this.Title;
            dataGraph.ViewMode = GraphViewMode.CombineChannels;

            // Equal bounds, such as 0 and 0, mean no range has been chosen yet. The graph then
            // fits its own scale, and that range is stored so the next draw reuses it.
            if (m_DrawSettings.Ymin == m_DrawSettings.Ymax)
            {
                dataGraph.AdjustYScale();

                m_DrawSettings.Ymin = dataGraph.CombineScale.MinValue;
                m_DrawSettings.Ymax = dataGraph.CombineScale.MaxValue;
            }
            else
            {
                dataGraph.SetCombineScale(m_DrawSettings.Ymin, m_DrawSettings.Ymax);
			}
			

			dataGraph.ResumeDrawing();

			dataGraph.InvokeDrawData();

		}

		private void ConnectToDataGraph(DataGraph dataGraph)
		{
			// When this same result is drawn again, this call stores its current on-screen scale,
			// so the equal-bounds test below sees that range and reapplies it.
			CalcResult.DisconnectFromDataGraphStatic(dataGraph);
			dataGraph.ConnectedObject = this;
			m_Calculator.AddMenuItemsToDataGraph(dataGraph);

			dataGraph.DataBufferView = m_DataBuffer.DataBufferView;
		}

		private void DisconnectFromDataGraph(DataGraph dataGraph)
		{
			m_DrawSettings.Ymin = dataGraph.CombineScale.MinValue;
			m_DrawSettings.Ymax = dataGraph.CombineScale.MaxValue; 

			m_Calculator.RemoveMenuItemsFromDataGraph(dataGraph);			
		}

		/// <summary>
		/// Does nothing when the graph has no connected object or the object is not a CalcResult.
		/// </summary>
		private static void DisconnectFromDataGraphStatic(DataGraph dataGraph)
		{
			CalcResult calcResult = dataGraph.ConnectedObject as CalcResult;
			if (calcResult == null)return;

			calcResult.DisconnectFromDataGraph(dataGraph);
		}
	}
}
