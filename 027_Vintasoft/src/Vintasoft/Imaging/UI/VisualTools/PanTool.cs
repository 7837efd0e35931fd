namespace Vintasoft.Imaging.UI.VisualTools {
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Vintasoft.Imaging.Utils;

    /// \if russian
    /// Представляет инструмент, который показывает изображение по центру и производит панорамирование при зажатой левой клавиши мыши.
    /// \endif
    /// <summary>
    /// Represents a tool which shows image in the center of drawing area and
    /// provides panning when left mouse button is pressed.
    /// </summary>
    public sealed class PanTool : VisualTool {

        /// \if russian
        /// Точка, с которой начинается выполнение панорамирования.
        /// \endif
        /// <summary>
        /// Point, where panning should begin.
        /// </summary>
        Point panningStartPoint;

        /// \if russian
        /// Стартовая позиция scroll-бара.
        /// \endif
        /// <summary>
        /// Initial scroll position.
        /// </summary>
        PointF scrollPosition;

        /// \if russian
        /// Значение, показывающее, когда происходит панорамирование изображения.
        /// \endif
        /// <summary>
        /// Value indicating when image is panned.
        /// </summary>
        bool isPanning;

        /// \if russian
        /// Инициализирует новый экземпляр класса <see cref="PanTool"/>.
        /// \endif
        /// <summary>
        /// Initializes new instance of <see cref="PanTool"/> class.
        /// </summary>
        public PanTool() {
            this.Cursor = ToolCursors.OpenHandCursor;
            this.ActionCursor = ToolCursors.CloseHandCursor;
        }

        /// \if russian
        /// Возвращает имя инструмента.
        /// \endif
        /// <summary>
        /// Gets the name of tool.
        /// </summary>
        public override string Name {
            get {
                return global::ColorConversion.StringTable.µ();
            }
        }

        /// \if russian
        /// Возвращает значение, показывающее, когда происходит панорамирование изображения.
        /// \endif
        /// <summary>
        /// Gets a value indicating whether image is panned.
        /// </summary>
        [Browsable(false)]
        public bool IsPanning {
            get {
                return this.isPanning;
            }
        }
        /// \if russian
        /// Вызывается, когда инструмент теряет фокуса.
        /// \endif
        /// <summary>
        /// Called when tool loses focus.
        /// </summary>
        protected override void OnLostFocus() {
            base.OnLostFocus();
            Reset();
        }

        /// \if russian
        /// Вызывается, когда на элементе управления возникает событие MouseDown.
        /// \endif
        /// <summary>
        /// Called when a MouseDown event is raised on this control.
        /// </summary>
        protected override void OnMouseDown(VisualToolMouseEventArgs e) {
            // if image viewer is not enabled.
            if (!this.Enabled) {
                return;
            }

            // if action button is pressed
            if (e.Button == this.ActionButton) {
                isPanning = true;
                panningStartPoint = e.Location;
                if (this.ImageViewer.IsMultipageDisplayMode) {
                    scrollPosition = this.ImageViewer.AutoScrollPositionEx;
                } else {
                    scrollPosition = this.ImageViewer.GetViewState().GetScrollState().GetPosition();
                }
                this.ImageViewer.Cursor = this.ActionCursor;

                e.Handled = true;
            }

            base.OnMouseDown(e);
        }

        /// \if russian
        /// Вызывается, когда на элементе управления возникает событие MouseUp.
        /// \endif
        /// <summary>
        /// Called when a MouseUp event is raised on this control.
        /// </summary>
        protected override void OnMouseUp(VisualToolMouseEventArgs e) {
            if (!this.Enabled) {
                return;
            }

            if (e.Button == this.ActionButton && isPanning) {
                isPanning = false;
            }

            base.OnMouseUp(e);
        }
        /// \if russian
        /// Вызывается, когда на элементе управления возникает событие MouseMove.
        /// \endif
        /// <summary>
        /// Called when a MouseMove event is raised on this control.
        /// </summary>
        protected override void OnMouseMove(VisualToolMouseEventArgs e) {
            if (!this.Enabled) {
                return;
            }

            if (isPanning) {
                this.ImageViewer.Cursor = this.ActionCursor;

                PointF clientDelta = new PointF(panningStartPoint.X - e.Location.X, panningStartPoint.Y - e.Location.Y);

                PointF newScrollPosition = this.ImageViewer.CalcualteScrollPosition(scrollPosition, clientDelta);

                // if multipage view mode is not active
                if (!this.ImageViewer.IsMultipageDisplayMode) {
                    global::ColorConversion.ViewerViewState scroll = this.ImageViewer.GetViewState();
                    scroll.BeginInit();
                    scroll.GetScrollState().SetPosition(newScrollPosition);
                    scroll.EndInit(false);
                }

                this.ImageViewer.SetAutoScrollPositionAndInvalidate(Point.Round(newScrollPosition));
                e.Handled = true;
            }
            else {
                this.ImageViewer.Cursor = this.Cursor;
            }

            base.OnMouseMove(e);
        }
        /// \if russian
        /// Сбрасывает состояние.
        /// \endif
        /// <summary>
        /// Resets state.
        /// </summary>
        protected override void Reset() {
            panningStartPoint = Point.Empty;
            scrollPosition = Point.Empty;
            isPanning = false;
        }
        /// \if russian
        /// Рисует инструмент.
        /// \endif
        /// <summary>
        /// Draws tool.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if (!this.Enabled) {
                return;
            }
        }
    }
}
