namespace ColorConversion {
    using System;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.UI;

    /// <summary>
    /// Kinds of viewer tasks: repaints are merged, the last progress report wins, the others run in order.
    /// </summary>
    internal enum ColorComponent {
        Repaint,
        Progress,
        Image,
        State
    }

    internal class ImageLoadTask: ViewerTask {
        /// <summary>
        /// Only load tasks keep their image. The reload, event, progress and state tasks keep just
        /// their kind.
        /// </summary>
        internal readonly VintasoftImage Image;
        internal ImageLoadTask(VintasoftImage image)
            : base(ColorComponent.Image) {
            this.Image = image;
        }
    }

    internal class ImageReloadTask: ViewerTask {
        internal ImageReloadTask(VintasoftImage image, ImageReloadEventArgs e)
            : base(ColorComponent.Image) {
        }
    }

    internal class ImageEventTask: ViewerTask {
        internal ImageEventTask(VintasoftImage image, EventArgs e)
            : base(ColorComponent.Image) {
        }
    }

    internal class ImageProgressTask: ViewerTask {
        /// <summary>
        /// Off the worker, Enqueue never runs a progress task at once. CollapsePendingTasks keeps
        /// only the latest one.
        /// </summary>
        internal ImageProgressTask(VintasoftImage image, ProgressEventArgs e)
            : base(ColorComponent.Progress) {
        }
    }

    internal class StateChangeTask: ViewerTask {
        internal StateChangeTask(bool emergency)
            : base(ColorComponent.State) {
        }
    }
}
