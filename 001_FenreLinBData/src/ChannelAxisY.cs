using System.Drawing;

namespace FenreLin.BData {
    /// <summary>
    /// Класс оси, предназначенной для графики типа ChannelGraph (сочетание нескольких амплитудных масштабов в одном отведении)
    /// </summary>
    public class ChannelAxisY : AxisY {
        /// <summary>
        /// Конструктор
        /// <param name="dataGraphHelper">Ссылка на вспомогательный объект графика, которому принадлежит данная ось</param>
        /// </summary>
        public ChannelAxisY(DataGraphHelper dataGraphHelper)
        :base(dataGraphHelper) {
            m_TicksAlignment    = ElementsAlignment.Right;
            m_TextAlignment     = ElementsAlignment.Right;
            }

        /// <summary>
        /// Метод пересчитывает ширину оси по Y в пикселях и устанавливает новое значение свойства Size.Width
        /// </summary>
        public override void SetupWidthInPixels() {
            int w = CalcChannelAxisYDimension();
            Size = new Size(w, Size.Height);
            }

        /// <summary>
        /// Метод инициализирует настройки оси перед рисованием
        /// </summary>
        public override void SetupAxis() {
            CalcChannelAxisYDimension();
            }

        /// <summary>
        /// Метод рисует ось Y
        /// </summary>
        public override void DrawAxis(Rectangle dataRect) {
            Graphics.FillRectangle(m_BackgroundBrush,Rectangle); //заливаем фон
            SetupAxisYElements();

            int cnlCount = m_DataGraphHelper.Channels.Count;

            double y     = Rectangle.Top;
            // The channels split the height into cnlCount+1 equal bands; the first tick sits half
            // a band below the top, so each label is centred between two ticks.
            double yStep = (double)Rectangle.Height/(cnlCount+1); 
            y           += yStep/2;

            int   yCoord = (int)(y+0.5);
            if (ShowGrid)
                using (Pen gridPen = new Pen(m_GridColor))
                    Graphics.DrawLine(gridPen,dataRect.Left,yCoord,dataRect.Right,yCoord);
            Graphics.DrawLine(Pen,m_bigTicksX,yCoord,m_bigTicksX - m_BigTickSize,yCoord);

            for (int i=0;i<cnlCount;i++) {
                // This loop must format values exactly as CalcChannelAxisYDimension does, or
                // labels will not fit the width computed there.
                double amp = m_DataGraphHelper.Channels[i].ChannelInfo.Scale.ScaleValue;
                amp        = AdjustValue(amp);
                string unitsText   = amp.ToString();
                Size   textDimension = Size.Truncate(Graphics.MeasureString(unitsText , m_TextFont));

                int    textCoordX    = m_textX - textDimension.Width;
  
                //если дробной части нет, но есть место под точку и м.б. цифры после точки, то сдвигаем подпись дополнительно на ширину,
                //соответствующую максимальному числу цифр после точки
                if (unitsText.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) < 0 && m_MaxAfterPointPos > 0) { //если дробной части нет, то сдвигаем вправо
                        // 10^-m_MaxAfterPointPos, e.g. 0.01 for two fraction digits; adding it
                        // makes a whole value measure as wide as one with all its fraction digits,
                        // so whole and fractional labels line up.
                        double maxAfterPointSize = 1;
                        for (int j=0;j<m_MaxAfterPointPos;j++)
                            maxAfterPointSize /= 10;
                        Size textDimensionMax = Size.Truncate(Graphics.MeasureString((amp+maxAfterPointSize).ToString(), m_TextFont));
                        textCoordX = m_textX - textDimensionMax.Width;
                        }

                // The label is centred on the middle of its band, half a step below the current
                // tick.
                int    textCoordY   = (int)(y+yStep/2-textDimension.Height/2.0+0.5);
                Graphics.DrawString(unitsText,m_TextFont,m_TextBrush,textCoordX,textCoordY);

                y          += yStep;
                yCoord     = (int)(y + 0.5);
                if (ShowGrid)
                    using (Pen gridPen = new Pen(m_GridColor))
                        Graphics.DrawLine(gridPen,dataRect.Left,yCoord,dataRect.Right,yCoord);
                Graphics.DrawLine(Pen,m_bigTicksX,yCoord,m_bigTicksX - m_BigTickSize,yCoord);
                }

            Graphics.DrawLine(Pen,m_axisX,Rectangle.Top,m_axisX,Rectangle.Bottom);
            }

        /// <summary>
        /// Метод вычисляет ширину оси у в пикселях
        /// </summary>
        private int CalcChannelAxisYDimension() {
            int axisYWidth = 0;

            int cnlCount = m_DataGraphHelper.Channels.Count;

            // This count is kept in a field because DrawAxis reads it to align whole-number
            // labels.
            m_MaxAfterPointPos = 0; //определяем максимальное число цифр после точки
            int maxSizeBeforePoint = 0;
            for (int i=0;i<cnlCount;i++) {
                double amp = m_DataGraphHelper.Channels[i].ChannelInfo.Scale.ScaleValue;
                amp        = AdjustValue(amp);
                string unitsText   = amp.ToString();
                Size   textDimension = Size.Truncate(Graphics.MeasureString(unitsText , m_TextFont));
                string[] valParts = unitsText.Split(new string[]{System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator},2,System.StringSplitOptions.None);
                if (valParts.Length == 2 && m_MaxAfterPointPos < valParts[1].Length)
                    m_MaxAfterPointPos = valParts[1].Length;
                if (maxSizeBeforePoint < valParts[0].Length)
                    maxSizeBeforePoint = valParts[0].Length;
                if (textDimension.Width > axisYWidth)
                    axisYWidth = textDimension.Width;
                }

            //ширина оси определяется по числу с максимальным количеством цифр до и после точки
            double startValue = 1;
            for (int j=1;j<maxSizeBeforePoint;j++)
                startValue *= 10;
            double maxAfterPointSize = 1;
            for (int j=0;j<m_MaxAfterPointPos;j++)
                maxAfterPointSize /= 10;
            if (maxAfterPointSize < 1)
                startValue += maxAfterPointSize;
            axisYWidth = Size.Truncate(Graphics.MeasureString(startValue.ToString(), m_TextFont)).Width;

            // When ticks and text share a side, the tick length is added so labels do not overlap
            // the big ticks.
            if (m_TicksAlignment == m_TextAlignment)
                axisYWidth += m_BigTickSize;

            return axisYWidth;
            }

        /// <summary>
        /// Метод округляет значение масштаба до трёх значащих цифр для подписи на оси Y
        /// </summary>
        private double AdjustValue(double val) {
            double scaler = 1;
            while (val < 100) {
                val *= 10;
                scaler *= 10;
                }
            return ((int)(val+0.5))/scaler;
            }
        } 
    }
