using System;
using System.Drawing;

namespace FenreLin.BData {
    /// <summary>
    /// Класс оси, предназначенный для стандартной графики, где одному отведению соответствует только один амплитудный масштаб
    /// </summary>
    public class StandardAxisY : AxisY {
        #region Constructor
        /// <summary>
        /// Конструктор
        /// <param name="dataGraphHelper">Ссылка на вспомогательный объект графика, которому принадлежит данная ось</param>
        /// </summary>
        public StandardAxisY(DataGraphHelper dataGraphHelper)
        : base(dataGraphHelper) {
            m_TicksAlignment    = ElementsAlignment.Right;
            m_TextAlignment     = ElementsAlignment.Right;
            }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Метод пересчитывает ширину оси по Y в пикселях и устанавливает новое значение свойства Size.Width
        /// </summary>
        public override void SetupWidthInPixels() {
            int w = CalcAxisYDimension(m_DataGraphHelper.CombineScale.MinValue,
                                       m_DataGraphHelper.CombineScale.MaxValue,
                                       ref m_BigTickStep,
                                       ref m_NumberOfSmallTicks);
            Size = new Size(w, Size.Height);
            }

        /// <summary>
        /// Метод инициализирует настройки оси перед рисованием
        /// </summary>
        public override void SetupAxis() {
            CalcAxisYDimension(m_DataGraphHelper.CombineScale.MinValue,
                               m_DataGraphHelper.CombineScale.MaxValue,
                               ref m_BigTickStep,
                               ref m_NumberOfSmallTicks);
            }

        /// <summary>
        /// Метод рисует ось Y
        /// </summary>
        public override void DrawAxis(Rectangle dataRect) {
            Graphics.FillRectangle(m_BackgroundBrush,Rectangle); //заливаем фон
            SetupAxisYElements();
            double min = m_DataGraphHelper.CombineScale.MinValue;
            double max = m_DataGraphHelper.CombineScale.MaxValue;
            double entireAmpRange = max - min;

            // A step of zero or less means no layout has been computed yet, so it is worked out
            // before being used as a divisor.
            if (m_BigTickStep <= 0)
                SetupAxis();

            int numberOfSmallTicks = m_NumberOfSmallTicks + 1;
            // T0 is the first big-tick multiple above max; the loop walks down from it in small
            // steps, skipping values above max and stopping below min, so tick positions stay
            // multiples of the step whatever the range.
            int iT0                = (int)(max/ m_BigTickStep);
            double T0              = m_BigTickStep*(iT0+1);

            // Pixels per amplitude unit; CalcAxisYDimension returns 0 when min equals max, but
            // this division still runs and gives an infinite scaler.
            double yScaler = Rectangle.Height / entireAmpRange;
            double smallTickStep = m_BigTickStep/numberOfSmallTicks;

            // A zero step (min equal to max) has no ticks; walking it would never pass min.
            for (int indMesh=0; smallTickStep > 0; indMesh++) {
                double y = T0 - smallTickStep*indMesh;
                if (y > max) 
                    continue;
                if (y < min)
                    break;
                int yCoord = (int)(Rectangle.Bottom - (y - min)*yScaler + 0.5);
                // Every (m_NumberOfSmallTicks+1)-th step from T0 is a big labelled tick, since T0
                // is itself a multiple of the big step.
                if (indMesh % numberOfSmallTicks == 0) { //рисуем метку для числа
                    if (ShowGrid)
                        using (Pen gridPen = new Pen(m_GridColor))
                            Graphics.DrawLine(gridPen,dataRect.Left,yCoord,dataRect.Right,yCoord);
                    Graphics.DrawLine(Pen,m_bigTicksX, yCoord,m_bigTicksX - m_BigTickSize,yCoord);

                    double val = y;
                    // The expression reduces to m_BigTickStep/2: a value within half a step of
                    // zero is shown as 0, so rounding residue such as 1E-17 is not printed.
                    if (Math.Abs(y) < entireAmpRange/((entireAmpRange/m_BigTickStep))/2)
                        val = 0;
                    string unitsText = val.ToString();
		            Size textDimension = Size.Truncate (Graphics.MeasureString (unitsText , m_TextFont));
                    int textCoordX = m_textX - textDimension.Width;

                    //если дробной части нет, но есть место под точку и м.б. цифры после точки, то сдвигаем подпись дополнительно на ширину,
                    //соответствующую максимальному числу цифр после точки
                    if (unitsText.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) < 0 && m_MaxAfterPointPos > 0) { //если дробной части нет, то сдвигаем вправо
                        double maxAfterPointSize = 1;
                        for (int j=0;j<m_MaxAfterPointPos;j++)
                            maxAfterPointSize /= 10;
                        // Widens a whole-number label as if it had m_MaxAfterPointPos fraction
                        // digits, so it right-aligns with the fractional labels.
                        Size textDimensionMax = Size.Truncate(Graphics.MeasureString((y+maxAfterPointSize).ToString(), m_TextFont));
                        textCoordX = m_textX - textDimensionMax.Width;
                        }

                    // Shifts the label up by half its height so its text is centred on the tick.
                    yCoord -= (int)(textDimension.Height/2.0+0.5);
                    Graphics.DrawString(unitsText,m_TextFont,m_TextBrush,textCoordX,yCoord);
                    }
                else { //рисуем промежуточную метку
                    Graphics.DrawLine(Pen,m_smallTicksX, yCoord, m_smallTicksX - m_SmallTickSize, yCoord);
                    }
                }
            Graphics.DrawLine(Pen,m_axisX,Rectangle.Top,m_axisX,Rectangle.Bottom);
            }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Метод вычисляет ширину оси у в пикселях
        /// </summary>
        protected int CalcAxisYDimension(double min, double max, ref double tick, ref int smallTicks) {
            // A zero range has no ticks to measure and would divide by zero below.
            if (min == max)
                return 0;

            double entireAmpRange = max - min;
            int axisYTextWidth    = 0;

            m_MaxAfterPointPos = 0; //определяем максимальное число цифр после точки
            // Writes the chosen big step and small-tick count back through tick and smallTicks,
            // which the callers pass in as the fields DrawAxis uses.
            GetNiceTicks(max - min, ref tick, ref smallTicks);

            int numberOfSmallTicks = smallTicks + 1;
            int iT0                = (int)(max/tick);
            double T0              = tick*(iT0+1);
            int tickSize;
            double smallTickStep = tick/numberOfSmallTicks;

            for (int indMesh=0; ; indMesh++) {
                double y = T0 - smallTickStep*indMesh;
                if (y > max) 
                    continue;
                if (y < min)
                    break;
                // Zeroing here must match DrawAxis, so the measured text equals the drawn text.
                if (Math.Abs(y) < entireAmpRange/((entireAmpRange/tick))/2)
                    y = 0;
                if (indMesh % numberOfSmallTicks == 0) { //измеряем ширину числа
                    string unitsText = y.ToString();
		            Size textDimension = Size.Truncate (Graphics.MeasureString (y.ToString () , m_TextFont));
                    string[] valParts = unitsText.Split(new string[]{System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator},2,System.StringSplitOptions.None);
                    if (valParts.Length == 2 && m_MaxAfterPointPos < valParts[1].Length)
                        m_MaxAfterPointPos = valParts[1].Length;
                    tickSize = textDimension.Width;
                    }
                else { //ширина малой засечки
                    tickSize = m_SmallTickSize;
                    }
                if (tickSize > axisYTextWidth)
                    axisYTextWidth = tickSize;
                }

            // The big tick length is added when ticks and text are on the same side.
            if (m_TicksAlignment == m_TextAlignment)
                axisYTextWidth += m_BigTickSize;

            return axisYTextWidth;
            }
        #endregion Protected Methods
        } //StandardAxisY
    } //FenreLin.BData
