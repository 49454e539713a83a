using System.Drawing;

namespace FenreLin.BData {
    /// <summary>
    /// Базовый класс для всех осей типа "X"
    /// </summary>
    public class AxisX : Axis {
        #region Protected Fields
        protected int m_textY;
        protected int m_bigTicksY;
        protected int m_smallTicksY;
        protected int m_axisY;
        #endregion Protected Fields
        #region Constructor, initialization
        public AxisX(DataGraphHelper dataGraphHelper)
        :base(dataGraphHelper){
            m_TicksAlignment = ElementsAlignment.Right;
            m_TextAlignment  = ElementsAlignment.Right;
            }
        #endregion Constructor, initialization

        /// <summary>
        /// Метод пересчитывает высоту оси Х в пикселях и устанавливает новое значение свойства Size.Height
        /// </summary>
        public virtual void SetupHeightInPixels() {
            // Height is one text line plus a big tick plus 2 pixels of spacing.
            int h = (int)(Graphics.MeasureString ("0" , m_TextFont).Height + m_BigTickSize + 2);
            Size = new Size(Size.Width, h);
            }
        } 
    }
