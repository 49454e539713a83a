/*
 * Draws a clock-time X axis for a time-stamped buffer. SetupAxis picks a step in seconds for five
 * big ticks and routes the graph's data events through DateTimeToString. Until then the step is 0,
 * and DrawAxis draws only background and baseline. DrawAxis splits the visible scans into TSpan
 * segments at the clock's time breaks (GetTSpans) and marks each later segment with a blue line.
 * Within each segment it lays ticks from a rounded start time, mapping seconds to pixels by the
 * segment's share of the view. Labels use the format info chosen in DrawAxis, with a day offset
 * from the clock's first day.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

namespace FenreLin.BData {
    /// <summary>
    /// Класс оси-Х, реализующий отображение шкалы со временем, используемый для DataGraphT
    /// </summary>
    public class TimeAxis : AxisX {
        #region Private Members Fields
        /// <summary>
        /// Steps in seconds, from 1 s to 12 h; SelectTimeStep scans them in this ascending order
        /// and snaps the raw step to its nearest entry.
        /// </summary>
        private static int[] s_LegalTimeSteps = new int[]{1,2,5,10,20,30,60,120,300,600,1200,1800,3600,7200,5*3600,10*3600,12*3600};

        /// <summary>
        /// Zero means no step has been chosen yet, and DrawAxis returns after drawing the baseline.
        /// </summary>
        private int                                                  m_TimeStepInSec = 0;
        private bool                                                 m_UseCultureInfo = false;
		/// <summary>
		/// Assigned at each DrawAxis from UseCultureInfo and read by DateTimeToString, so culture
		/// changes apply on the next draw.
		/// </summary>
		private System.Globalization.DateTimeFormatInfo              m_TimeFormatInfo;
        private DataGraphT                                           m_DataGraph;
        #endregion Private Members Fields

        #region Constructor
        public TimeAxis(DataGraphHelper dataGraphHelper)
        : base(dataGraphHelper) {
            m_DataGraph = dataGraphHelper.DataGraphT;
            }
        #endregion Constructor

        #region Public Properties
        public bool UseCultureInfo {
            get {
                return m_UseCultureInfo;
                }
            set {
                m_UseCultureInfo = value;
                }
            }
        #endregion Public Properties

        #region Private Properties
        /// <summary>
        /// The as-cast yields null when the view's buffer is of another type.
        /// </summary>
        private DataBufferT DataBufferT {
            get {
                return m_DataGraphHelper.DataGraphT.DataBufferView.DataBuffer as DataBufferT;
                }
            }
        #endregion Private Properties

        #region Public Methods
        /// <summary>
        /// Метод инициализирует настройки оси перед рисованием
        /// </summary>
        public override void SetupAxis() {
            // With a fixed count of five, SelectTimeStep never takes its pixel-width path from
            // here.
            m_NumberOfBigTicks = 5;
            // Example: 600 units over 5 ticks gives a raw 120, and since 120 is itself a legal
            // step, 120 is returned.
            m_TimeStepInSec = SelectTimeStep(m_DataGraph.DataBufferView.SizeInUnits);

            //Для преобразования дата-времени в строку
            if (m_DataGraph.DataEvents != null)
                m_DataGraph.DataEvents.DateTimeToString = new DateTimeToStringDelegate(DateTimeToString);
            }
                
        /// <summary>
        /// Метод рисует ось Х
        /// </summary>
        public override void DrawAxis(Rectangle dataRect) {
            // The clip spans from the data area's top to the axis bottom, so grid lines and labels
            // beyond the plotted width are cut off.
            Rectangle clipRect = new Rectangle(Rectangle.Left,dataRect.Top,dataRect.Width,dataRect.Height+Rectangle.Height);
            Graphics.Clip = new Region(clipRect);

            Graphics.FillRectangle(m_BackgroundBrush,Rectangle); //заливаем фон
            Graphics.DrawLine(m_Pen,dataRect.Left,dataRect.Bottom,dataRect.Right,dataRect.Bottom);
            if (m_TimeStepInSec == 0)
                return;
            m_TimeFormatInfo = m_UseCultureInfo ? DateTimeFormatInfo.CurrentInfo : DateTimeFormatInfo.InvariantInfo;

            TSpan[] tSpans = GetTSpans();
            foreach (TSpan span in tSpans) {
                // A reference comparison: only the first span gets no separator line.
                if (span != tSpans[0]) {
                    int xBreakCoord = (int)(Rectangle.Left + ((double)span.StartScan/(double)m_DataGraph.DataBufferView.SizeInScans)*Rectangle.Width);
                    Graphics.DrawLine(Pens.Blue,xBreakCoord,Rectangle.Top, xBreakCoord, Rectangle.Bottom);
                    }

                DateTime firstTime = span.StartDateTime;
                // The start is rounded down to midnight when the step exceeds an hour, to the hour
                // when it exceeds a minute, otherwise to the minute. Ticks thus fall on round
                // clock times.
                DateTime startTime = new DateTime(firstTime.Year,
                                                  span.StartDateTime.Month,
                                                  span.StartDateTime.Day,
					  		    		          (m_TimeStepInSec > 3600) ? 0 : span.StartDateTime.Hour,
					  		    		          (m_TimeStepInSec > 60) ? 0 : span.StartDateTime.Minute,
					  		    		          0);
		        // Stepping back once lets the loop add the step before each use, so startTime
		        // itself is tested.
		        DateTime time = startTime.AddSeconds(-m_TimeStepInSec);
                while (time < span.EndDateTime) {
                    time = time.AddSeconds(m_TimeStepInSec);
                    if (time < span.StartDateTime)
                        continue;
                    if (time >= span.EndDateTime)
                        break;

                    // Seconds are scaled by this span's pixel width over its duration. Example:
                    // width 1000, view 10000 scans, a 50 s span of 5000 scans starting at scan
                    // 5000. A tick 10 s in lands 10*1000*5000/10000/50 = 100 px into the span, at
                    // Left+600.
                    double offsetInSec = (time - span.StartDateTime).TotalSeconds;
                    offsetInSec *= Rectangle.Width*span.SizeInScans/m_DataGraph.DataBufferView.SizeInScans;
                    offsetInSec /= span.SizeInSeconds;
                    int xCoord = (int)(Rectangle.Left + (double)span.StartScan/(double)m_DataGraph.DataBufferView.SizeInScans*Rectangle.Width + offsetInSec);
                    int locHigh     = Rectangle.Top + m_BigTickSize;
                    
                    if (ShowGrid)
                        using (Pen gridPen = new Pen(m_GridColor))
                            Graphics.DrawLine(gridPen,xCoord, dataRect.Top,xCoord, dataRect.Bottom);
                    Graphics.DrawLine(Pens.Black,xCoord, Rectangle.Top, xCoord, locHigh);
                    string s = DateTimeToString(time);
                    // Labels sit 1 px left of the tick and 2 px below its end.
                    Graphics.DrawString(s, m_TextFont, m_TextBrush,xCoord - 1, locHigh + 2);
                    }
                }

            // An empty Region constructor gives an infinite region, which lifts the clip for later
            // drawing.
            Graphics.Clip = new Region();
            }

        /// <summary>
        /// Метод возвращает красивое представление времени в строке в зависимости от шага прорисовки.
        /// Если день отличается от первого, добавляется смещение вперед или назад в днях
        /// </summary>
        public string DateTimeToString(DateTime dateTime) {
            // Steps of a minute or more use the short time pattern "t"; shorter steps need
            // seconds, so "T".
            string s = (m_TimeStepInSec >= 60) ? dateTime.ToString("t",m_TimeFormatInfo) : dateTime.ToString("T",m_TimeFormatInfo);

            //если запись перешла на следующий день, добавляем количество дней вперед или назад относительно первого дня
            DateTime dt = DataBufferT.Clock.StartDateTime;
            DateTime firstDate    = new DateTime(dt.Year,dt.Month,dt.Day);
            // The offset counts calendar days from the clock's start date. A later day shows as
            // offset+1, so the next day reads "2d ...". An earlier day shows its negative offset,
            // as in "-1d ...".
            int      curDaysOffset = (dateTime.Date - firstDate).Days;
            if (curDaysOffset > 0)
                s = (curDaysOffset+1).ToString()+"d "+s;
            else if (curDaysOffset < 0)
                s = curDaysOffset.ToString()+"d "+s;
            return s;
            }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Метод возвращает массив интервалов по времени, которые разделены тайм-брейками
        /// </summary>
        private TSpan[] GetTSpans() {
            // The end time is taken one scan past the view's last scan.
            DateTime fromDateTime = DataBufferT.BufferScanToDateTime(m_DataGraph.DataBufferView.FromScan);
            DateTime toDateTime   = DataBufferT.BufferScanToDateTime(m_DataGraph.DataBufferView.FromScan + m_DataGraph.DataBufferView.SizeInScans);
            DataClock clock = DataBufferT.Clock;
            ArrayList spans = new ArrayList();
            DateTime fromDT  = fromDateTime;
            long  fromScan   = 0;
            for (int i=0;i<clock.TimeBreaks.Length;i++) {
                TimeBreak tb = clock.TimeBreaks[i];
                // Only breaks strictly inside the visible time range split the view.
                if (fromDateTime >= tb.DateTime || tb.DateTime >= toDateTime)
                    continue;
                long tbScan = clock.DateTimeToScan(tb.DateTime);
                // The buffer ends at ExamScan, so a break's buffer index is SizeInScans minus its
                // distance from ExamScan. Example: 1000 scans, ExamScan 5000, break at 4800 gives
                // index 800; with FromScan 600 the span ends at view scan 200.
                long scan   = DataBufferT.SizeInScans - (DataBufferT.ExamScan - tbScan); //смещение тайм брейка относительно буфера
                long toScan = scan - m_DataGraph.DataBufferView.FromScan;
                TSpan span = new TSpan();
                span.StartDateTime  = fromDT;
                span.StartScan      = fromScan;
                span.SizeInScans    = toScan - fromScan;
                span.SizeInSeconds  = clock.ScansToSeconds(span.SizeInScans);
                
                spans.Add(span);
                // The next span starts at the break's own time, and its scans continue from where
                // this span ended.
                fromDT       = tb.DateTime;
                fromScan    += span.SizeInScans;
                }
            // The last span takes the view's remaining scans; with no breaks in range it covers
            // the whole view.
            TSpan lastSpan = new TSpan();
            lastSpan.StartDateTime  = fromDT;
            lastSpan.StartScan      = fromScan;
            lastSpan.SizeInScans    = m_DataGraph.DataBufferView.SizeInScans-fromScan;
            lastSpan.SizeInSeconds  = clock.ScansToSeconds(lastSpan.SizeInScans);
            spans.Add(lastSpan);
            return (TSpan[])spans.ToArray(typeof(TSpan));
            }

        /// <summary>
        /// Метод выбирает количество шагов по временной оси так, чтобы на каждый шаг приходилось место под две подписи времени
        /// </summary>
        private int SelectNumberOfTimeSteps(int axisPixelLength, System.Drawing.Graphics g) {
            // Each step must fit two sample labels: 1000 px with an 80 px label gives 6 steps.
            SizeF sz = g.MeasureString("00:00:00 AM",m_TextFont);
            return (int)(axisPixelLength/(sz.Width*2)); 
            }

        /// <summary>
        /// Метод выбирает шаг разметки вдоль временной оси t из списка допустимых шагов
        /// </summary>
        /// <param name="rangeSec">Длина диапазона в секундах</param>
        private int SelectTimeStep(double rangeSec) {
            int n = (m_NumberOfBigTicks == 0) ? SelectNumberOfTimeSteps(LengthInPixels, Graphics) : m_NumberOfBigTicks;
            int step    = (int)(rangeSec/n);
            for (int i=0;i<s_LegalTimeSteps.Length;i++) {
                // The first legal step above the raw value is compared with its predecessor. The
                // closer wins and a tie goes to the smaller. A raw value below 1 returns 1, and
                // one beyond 12 h returns 12 h.
                if (s_LegalTimeSteps[i] > step) {
                    if (i == 0 || s_LegalTimeSteps[i] - step < step - s_LegalTimeSteps[i-1])
                        return s_LegalTimeSteps[i];
                    return s_LegalTimeSteps[i-1];
                    }
                }
            return s_LegalTimeSteps[s_LegalTimeSteps.Length-1];
            }
        #endregion Private Methods
        } //class TimeAxis

    /// <summary>
    /// Класс, используемый осью Х для описания интервалов времени между тайм-брейками
    /// </summary>
    public class TSpan {
        private DateTime              m_StartDateTime;
        private double                m_SizeInSeconds;
        private long                  m_StartScan;
        private long                  m_SizeInScans;

        public DateTime StartDateTime {
            get {
                return m_StartDateTime;
                }
            set {
                m_StartDateTime = value;
                }
            }

        /// <summary>
        /// The end is derived from the start plus SizeInSeconds, not stored, so changing either
        /// setter moves it.
        /// </summary>
        public DateTime EndDateTime {
            get {
                return m_StartDateTime.AddSeconds(m_SizeInSeconds);
                }
            }

        public double SizeInSeconds {
            get {
                return m_SizeInSeconds;
                }
            set {
                m_SizeInSeconds = value;
                }
            }

        public long StartScan {
            get {
                return m_StartScan;
                }
            set {
                m_StartScan = value;
                }
            }

        public long SizeInScans {
            get {
                return m_SizeInScans;
                }
            set {
                m_SizeInScans = value;
                }
            }
        } //class TSpan
    }
