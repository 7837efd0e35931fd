namespace Vintasoft.Imaging.UI {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.Decoders;
    using ColorConversion;

    /// \if russian
    /// Компонент, который расширяет возможности ImageViewer т.о. что пользователь может автоматически проигрывать анимированные изображения.
    /// \endif
    /// <summary>
    /// Image viewer component extends the capability of the ImageViewer to allow the user automatically
    /// play the animated images.
    /// </summary>
    public class AnimatedImageViewer : ImageViewer {

        #region Fields

        ImageCollection subscribedImages;

        volatile Thread animationThread;

        bool isAnimating;

        bool animationReverse;

        bool animationRepeat;

        object animationLock = new object();

        /// \if russian
        /// Промежутки между кадрами редактируемого изображения.
        /// \endif
        /// <summary>
        /// Delays between frames in GIF image.
        /// </summary>
        int[] delays = new int[0];

        /// \if russian
        /// Задержка по умолчанию между кадрами анимации.
        /// \endif
        /// <summary>
        /// A default delay between the frames of animation.
        /// </summary>
        int defaultDelay = 1000;

        #endregion

        #region Constructor

        /// \if russian
        /// Инициализирует новый экземпляр класса <see cref="AnimatedImageViewer"/>.
        /// \endif
        /// <summary>
        /// Initializes a new instance of the <see cref="AnimatedImageViewer"/> class.
        /// </summary>
        public AnimatedImageViewer() {
            SubscribeImages();
        }

        #endregion

        #region Properties

        /// \if russian
        /// Проигрывает ли AnimatedImageViewer картинку с анимацией.
        /// \endif
        /// <summary>
        /// Gets or sets whether AnimatedImageViewer plays animated image.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool Animation {
            get {
                return isAnimating;
            }
            set {
                if (isAnimating != value) {
                    if (value && Images.Count > 0) {
                        isAnimating = true;
                        StartAnimationThread();
                        OnAnimationStarted();
                    }
                    else {
                        StopAnimation();
                        isAnimating = false;
                    }
                }
            }
        }

        /// \if russian
        /// Показывает, нужно ли проигрывать анимацию задом наперед.
        /// \endif
        /// <summary>
        /// Indicates should animation be played in backward order or not.
        /// </summary>
        [Category("IxbevelSoft")]
        [DefaultValue(false)]
        [Description("Indicates whether the animation should be executed in reverse order.")]
        public bool AnimationReverse {
            get {
                return this.animationReverse;
            }
            set {
                this.animationReverse = value;
            }
        }
        /// \if russian
        /// Проигрывается ли анимация до бесконечности.
        /// \endif
        /// <summary>
        /// Gets or sets whether animation is played infinitly.
        /// </summary>
        [DefaultValue(false)]
        [Category("IxbevelSoft")]
        [Description("Indicates whether the animation should be repeated infinitely.")]
        public bool AnimationRepeat {
            get {
                return animationRepeat;
            }
            set {
                animationRepeat = value;
            }
        }

        /// \if russian
        /// Возвращает промежутки между кадрами анимации.
        /// \endif
        /// <summary>
        /// Gets delays between animation frames.
        /// </summary>
        [Browsable(false)]
        public int[] Delays {
            get {
                return this.delays;
            }
        }

        /// \if russian
        /// Возвращает и устанавливает задержку между кадрами анимации.
        /// \endif
        /// <summary>
        /// Gets and sets the default delay between the frames of animation.
        /// </summary>
        [Browsable(false)]
        public int DefaultDelay {
            get {
                return this.defaultDelay;
            }
            set {
                if (value > 0) {
                    this.defaultDelay = value;
                }
            }
        }

        #endregion

        #region Methods

        /// \if russian
        /// Устанавливает индекс кадра, который проигрывается.
        /// \endif
        /// <summary>
        /// Sets the index of frame that is being played.
        /// </summary>
        public void SetFocusedIndex(int index) {
            if (Animation && index >= 0 && index < Images.Count) {
                AbortAnimationThread();
                this.FocusedIndex = index;
                StartAnimationThread();
            } else {
                FocusedIndex = index;
            }
        }

        /// \if russian
        /// Сбрасывает все устанавливаемые задержки.
        /// \endif
        /// <summary>
        /// Clears all delays that are set.
        /// </summary>
        public void ResetDelays() {
            Array.Clear(delays, 0, delays.Length);
            ReadGifDelays();
        }

        #endregion

        #region Event

        /// \if russian
        /// Происходит, когда начинается проигрывание анимации.
        /// \endif
        /// <summary>
        /// Occurs when animation is started.
        /// </summary>
        public event EventHandler AnimationStarted;

        /// \if russian
        /// Происходит, когда заканчивается проигрывание анимации.
        /// \endif
        /// <summary>
        /// Occurs when animation is finished.
        /// </summary>
        public event EventHandler AnimationFinished;

        #endregion

        #region Protected methods

        /// \if russian
        /// Вызывается, когда изменяется коллекция изображений.
        /// \endif
        /// <summary>
        /// Called when the image collection is changed.
        /// </summary>
        protected override void OnImagesChanged(EventArgs e) {
            base.OnImagesChanged(e);
            UnsubscribeImages();
            SubscribeImages();
            UpdateDelays();
        }

        /// \if russian
        /// Вызывается, когда начинается проигрывание анимации.
        /// \endif
        /// <summary>
        /// Called when animation is started.
        /// </summary>
        protected virtual void OnAnimationStarted() {
            if (AnimationStarted != null) {
                AnimationStarted(this, EventArgs.Empty);
            }
        }
        /// \if russian
        /// Вызывается, когда заканчивается проигрывание анимации.
        /// \endif
        /// <summary>
        /// Called when animation is finished.
        /// </summary>
        protected virtual void OnAnimationFinished() {
            if (this.InvokeRequired) {
                base.BeginInvoke(new ThreadStart(OnAnimationFinished));
                return;
            }

            if (AnimationFinished != null) {
                AnimationFinished(this, EventArgs.Empty);
            }
        }

        /// \if russian
        /// Освобождает занятые ресурсы.
        /// \endif
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (this.IsDisposed) {
                return;
            }
            StopAnimation();
            UnsubscribeImages();
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        void StopAnimation() {
            if (Animation) {
                AbortAnimationThread();
                OnAnimationFinished();
            }
        }

        void AbortAnimationThread() {
            Thread thread = animationThread;
            if (thread != null) {
                animationThread = null;
                while (!Monitor.TryEnter(animationLock, 1)) {
                    Application.DoEvents();
                }
                try {
                    thread.Abort();
                } finally {
                    Monitor.Exit(animationLock);
                }
                ImagingEnvironment.UnregisterThread(thread);
            }
        }

        void StartAnimationThread() {
            if (FocusedIndex < 0) {
                FocusedIndex = 0;
            }
            animationThread = new Thread(new ThreadStart(AnimationLoop));
            ImagingEnvironment.RegisterThread(animationThread);
            animationThread.IsBackground = true;
            animationThread.Start();
        }
        void UnsubscribeImages() {
            if (subscribedImages != null) {
                subscribedImages.ImageCollectionChanged -= new EventHandler<ImageCollectionChangeEventArgs>(Images_ImageCollectionChanged);
                subscribedImages = null;
            }
        }
        void SubscribeImages() {
            if (!ReferenceEquals(subscribedImages, base.Images)) {
                subscribedImages = base.Images;
                subscribedImages.ImageCollectionChanged += new EventHandler<ImageCollectionChangeEventArgs>(Images_ImageCollectionChanged);
            }
        }

        void Images_ImageCollectionChanged(object sender, ImageCollectionChangeEventArgs e) {
            UpdateDelays();
        }

        void UpdateDelays() {
            if (Images.Count != delays.Length) {
                Array.Resize(ref delays, Images.Count);
            }
            ReadGifDelays();
        }

        void ReadGifDelays() {
            for (int i = 0; i < Images.Count; i++) {
                if (Images[i].SourceInfo.Decoder is GifDecoder) {
                    if (delays[i] == 0) {
                        if (Images[i].Metadata.MetadataTree is Vintasoft.Imaging.Metadata.GifPageMetadata) {
                            delays[i] = ((Vintasoft.Imaging.Metadata.GifPageMetadata)Images[i].Metadata.MetadataTree).Delay.TypedValue * 10;
                        }
                    }
                }
            }
        }

        void AnimationLoop() {
            while (Images.Count > 0 && animationThread != null) {
                int focused = FocusedIndex;
                if (focused < 0) {
                    break;
                }
                int delay = delays[focused];

                if (delay <= 0) {
                    delay = DefaultDelay;
                }

                Thread.Sleep(delay);
                if (animationThread == null) {
                    break;
                }

                if (AnimationReverse) {
                    if (FocusedIndex == 0) {
                        bool lockWasTaken = false;
                        object syncRoot3 = default;
                        try {
                            Monitor.Enter(syncRoot3 = animationLock, ref lockWasTaken);
                            SetFocusedIndexSync(Images.Count - 1);
                        }
                        finally {
                            if (lockWasTaken) Monitor.Exit(syncRoot3);
                        }

                        if (!AnimationRepeat) {
                            break;
                        }
                    }
                    else {
                        bool lockWasTaken = false;
                        object syncRoot2 = default;
                        try {
                            Monitor.Enter(syncRoot2 = animationLock, ref lockWasTaken);
                            SetFocusedIndexSync(FocusedIndex - 1);
                        }
                        finally {
                            if (lockWasTaken) Monitor.Exit(syncRoot2);
                        }
                    }
                }
                else {
                    if (FocusedIndex == Images.Count - 1) {
                        bool lockWasTaken = false;
                        object syncRoot10 = default;
                        try {
                            Monitor.Enter(syncRoot10 = animationLock, ref lockWasTaken);

                            if (Images.Count == 0) {
                                break;
                            }

                            SetFocusedIndexSync(0);
                        }
                        finally {
                            if (lockWasTaken) Monitor.Exit(syncRoot10);
                        }

                        if (!AnimationRepeat) {
                            break;
                        }
                    }
                    else {
                        bool lockWasTaken = false;
                        object syncRoot = default;
                        try {
                            Monitor.Enter(syncRoot = animationLock, ref lockWasTaken);
                            SetFocusedIndexSync(FocusedIndex + 1);
                        }
                        finally {
                            if (lockWasTaken) Monitor.Exit(syncRoot);
                        }
                    }
                }
            }

            isAnimating = false;
            OnAnimationFinished();
        }

        #endregion
    }
}
