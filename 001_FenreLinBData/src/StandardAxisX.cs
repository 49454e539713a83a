/*
 * Draws a numeric X axis under the data area. The visible range runs from the view's StartValue to
 * the value of its last scan. If the big step is unset, it is picked with GetNiceTicks. Ticks are
 * then walked leftward from just past the right end: every step gets a small tick, and every
 * (m_NumberOfSmallTicks+1)-th step gets a big tick with a label and an optional grid line.
 * SetupAxis zeroes the step, so the next DrawAxis picks a new one.
 */
using System;
using System.Drawing;

namespace FenreLin.BData {
    /// <summary>
    /// Класс, реализующий ось Х для отображения числовых значений, порождает класс AxisX
    /// </summary>
    public class StandardAxisX : AxisX {
        #region Constructor
        public StandardAxisX(DataGraphHelper dataGraphHelper)
        : base(dataGraphHelper) {
            m_TicksAlignment = ElementsAlignment.Below;
            m_TextAlignment = ElementsAlignment.Below;
            }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Метод инициализирует настройки оси перед рисованием
        /// </summary>
        public override void SetupAxis() {
            // A zero step makes the next DrawAxis call GetNiceTicks for the current range; that
            // step is then kept until SetupAxis runs again.
            m_BigTickStep = 0; //-> автовыбор в DrawAxis
            }
                
        /// <summary>
        /// Метод рисует ось Х
        /// </summary>
        public override void DrawAxis(Rectangle dataRect) {
            Graphics.FillRectangle(m_BackgroundBrush,Rectangle); //заливаем фон

            DataGraph dataGraph = m_DataGraphHelper.DataGraph;
            double fromValue    = dataGraph.DataBufferView.StartValue;
            // The last scan lies (SizeInScans-1) sample periods after the first: StartValue 2,
            // 1001 scans at 500 per unit gives toValue 2 + 1000/500 = 4.
            double toValue      = fromValue + (double)(dataGraph.DataBufferView.SizeInScans - 1)/dataGraph.DataBufferView.DataBuffer.MasterSampleRate;
            
            double entireRange = toValue - fromValue;
            if (m_BigTickStep <= 0)
                GetNiceTicks(entireRange, ref m_BigTickStep, ref m_NumberOfSmallTicks);

            int numberOfSmallTicks = m_NumberOfSmallTicks + 1;
            // T0 is the multiple of the big step one above toValue: toValue 4 and step 0.5 give
            // iT0 8 and T0 4.5, so walking down by small steps hits every big-step multiple
            // exactly.
            int iT0                = (int)(toValue/ m_BigTickStep);
            double T0              = m_BigTickStep*(iT0+1);

            double xScaler = Rectangle.Width / entireRange;
            double smallTickStep = m_BigTickStep/numberOfSmallTicks;

            // The loop ends only through the break once x falls below fromValue; steps above
            // toValue are skipped without drawing.
            for (int indMesh=0; ; indMesh++) {
                double x = T0 - smallTickStep*indMesh;
                if (x > toValue) 
                    continue;
                if (x < fromValue)
                    break;
                int xCoord = (int)(Rectangle.Left + (x - fromValue)*xScaler + 0.5);
                // Because T0 is a big-step multiple, every numberOfSmallTicks-th index is one too:
                // with 4 small ticks, indices 0, 5, 10 are labelled.
                if (indMesh % numberOfSmallTicks == 0) { //рисуем метку для числа
                    if (ShowGrid)
                        using (Pen gridPen = new Pen(m_GridColor))
                            Graphics.DrawLine(gridPen,xCoord,dataRect.Bottom,xCoord,dataRect.Top);
                    Graphics.DrawLine(Pen,xCoord,Rectangle.Top,xCoord,Rectangle.Top + m_BigTickSize);

                    double val = x;
                    // The threshold reduces to half the big step, so a value near zero left over
                    // from the floating-point stepping prints as 0.
                    if (Math.Abs(x) < entireRange/((entireRange/m_BigTickStep))/2)
                        val = 0;
                    string unitsText = val.ToString();
		            Size size = Size.Truncate (Graphics.MeasureString (unitsText , m_TextFont));

                    int textCoordY = Rectangle.Top + m_BigTickSize;
                    // The label starts 2 pixels left of its tick, hanging below it.
                    int textCoordX = xCoord - 2;
                    Graphics.DrawString(unitsText,m_TextFont,m_TextBrush,textCoordX,textCoordY);
                    }
                else { //рисуем промежуточную метку
                    Graphics.DrawLine(Pen,xCoord,Rectangle.Top,xCoord,Rectangle.Top  + m_SmallTickSize);
                    }
                }
            Graphics.DrawLine(Pen,Rectangle.Left,Rectangle.Top+1, Rectangle.Right, Rectangle.Top + 1);
            }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Метод вычисляет высоту оси Х в пикселях
        /// </summary>
        protected int CalcAxisXDimension() {
            // The "10" sample gives text height; adding the big tick length yields the axis
            // height.
            int textH = Size.Truncate (Graphics.MeasureString ("10" , m_TextFont)).Height;
   	        return textH + m_BigTickSize;
            }
        #endregion Protected Methods
        }
    }
