using System.Windows.Forms;

namespace PDFViewEdit
{
    /// <summary>
    /// Класс, специально созданный для кнопок панели инструментов, чтобы не пропадал фокус,
    /// и не убегали линейки полос прокрутки, при перемещении рабочей области.
    /// </summary>
    public class MyToolStrip : ToolStrip
    {
        /// <summary>
        ///  Флаг нажатия кнопки.
        /// </summary>
        private static bool down = false;
        /// <summary>
        /// Константа : Левая кнопка была нажата
        /// </summary>
        private const uint WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// Константа : Левая кнопка была отпущена
        /// </summary>
        private const uint WM_LBUTTONUP = 0x0202;
        /// <summary>
        /// Переопределение функции.
        /// </summary>
        /// <param name="m">Параметр.</param>
        protected override void WndProc(ref Message m)
        {
            // When a button-up arrives with no button-down seen before it, a button-down with the
            // same parameters is passed on first, so the strip still gets a whole click.
            if (m.Msg == WM_LBUTTONUP)
            {
                if (!down)
                {
                    m.Msg = (int)WM_LBUTTONDOWN;
                    base.WndProc(ref m);
                    // Restored so the checks below see the real button-up, clear the flag and pass
                    // it on.
                    m.Msg = (int)WM_LBUTTONUP;
                }
            }
            if (m.Msg == WM_LBUTTONDOWN)
            {
                // The flag is static, so every instance of this strip shares it.
                down = true;
            }
            if (m.Msg == WM_LBUTTONUP)
            {
                down = false;
            }
            base.WndProc(ref m);
        }
    }
}
