using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using Vintasoft.Imaging.ImageProcessing.Info;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Represents a collection of image processing command results.
    /// </summary>
    public class ProcessingCommandResults : ReadOnlyCollection<ProcessingCommandResult>
    {
        #region Fields

        /// <summary>
        /// Lock flag.
        /// </summary>
        bool _locked;

        /// <summary>
        /// The items of the collection.
        /// </summary>
        IList<ProcessingCommandResult> _items = new List<ProcessingCommandResult>();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ProcessingCommandResults class.
        /// </summary>
        public ProcessingCommandResults()
            : base(new List<ProcessingCommandResult>())
        {
            // get reference to items collection
            _items = Items;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance of collection has been locked for adding of new results.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool AreLocked
        {
            get
            {
                // Set only by Lock and reset only by Clear; Add does not read this flag.
                return _locked;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the background color is searched in the collection results.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsBackgroundColorSearched
        {
            get
            {
                // Counts as searched when any result of exactly this type is present, whether or
                // not a colour was found.
                return GetResult<GetBackgroundColorCommandResult>() != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the background color is found.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsBackgroundColorFound
        {
            get
            {
                // The latest result of this type wins, because GetResult searches from the end of
                // the list.
                GetBackgroundColorCommandResult r = GetResult<GetBackgroundColorCommandResult>();
                if (r != null)
                    return r.IsBackgroundColorFound;
                return false;
            }
        }

        /// <summary>
        /// Gets the background color, which is recognized by this class.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                GetBackgroundColorCommandResult r = GetResult<GetBackgroundColorCommandResult>();
                if (r != null)
                    return r.BackgroundColor;
                // With no result, black is returned, the same as a result that found nothing might
                // report; check IsBackgroundColorFound to tell them apart.
                return System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Gets a color index of background, that was found.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public byte BackgroundColorIndex
        {
            get
            {
                GetBackgroundColorCommandResult r = GetResult<GetBackgroundColorCommandResult>();
                if (r != null)
                    return r.BackgroundColorIndex;
                // Index 0 is returned when there is no result, so it cannot mark "not searched" on
                // its own.
                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether border color of the image is searched in the collection results.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsBorderColorSearched
        {
            get
            {
                return GetResult<GetBorderColorCommandResult>() != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether border color of the image is found.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsBorderColorFound
        {
            get
            {
                GetBorderColorCommandResult r = GetResult<GetBorderColorCommandResult>();
                if (r != null)
                    return r.IsBorderColorFound;
                // With no border colour result, "not found" is reported rather than an exception.
                return false;
            }
        }

        /// <summary>
        /// Gets the border color of the image.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Drawing.Color BorderColor
        {
            get
            {
                GetBorderColorCommandResult r = GetResult<GetBorderColorCommandResult>();
                if (r != null)
                    return r.BorderColor;
                // Black stands for "no result"; use IsBorderColorSearched and IsBorderColorFound
                // to tell this apart from a real black border.
                return System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Gets a color index of border.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public byte BorderColorIndex
        {
            get
            {
                GetBorderColorCommandResult r = GetResult<GetBorderColorCommandResult>();
                if (r != null)
                    return r.BorderColorIndex;
                return 0;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Add result to collection.
        /// </summary>
        /// <param name="result">Result to add.</param>
        public void Add(ProcessingCommandResult result)
        {
            // Null results are refused so that GetResult can call GetType on every item.
            if (result == null)
                throw new ArgumentNullException();

            _items.Add(result);
        }

        /// <summary>
        /// Removes all results from the collection.
        /// </summary>
        public void Clear()
        {
            // On a locked collection the first Clear only unlocks it and keeps the items; a second
            // Clear empties it.
            if (_locked)
            {
                _locked = false;
                return;
            }

            _items.Clear();
        }

        /// <summary>
        /// Lock the collection for adding of new results.
        /// </summary>
        public void Lock()
        {
            _locked = true;
        }

        #endregion



        #region Private methods

        private T GetResult<T>()
            where T : ProcessingCommandResult
        {
            // Searches from the end so the newest result of a type is returned when a command has
            // run more than once.
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                // This is an exact type match, so a subclass of T is not returned for T.
                if (_items[i].GetType() == typeof(T))
                {
                    return (T)_items[i];
                }
            }
            return null;
        }

        #endregion

    }
}
