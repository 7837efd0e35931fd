using System;

namespace Vintasoft.Twain
{

    /// <summary>
    /// Contains information about PDF-document.
    /// </summary>
    public sealed class PdfDocumentInfo
    {
        /// <summary>
        /// All text fields start as empty strings rather than null, so readers get an empty value
        /// until a caller assigns one.
        /// </summary>
        private string author = String.Empty;
        /// <summary>
        /// Gets or sets PDF document author information.
        /// </summary>
        public string Author
        {
            get
            {
                return author;
            }
            set
            {
                // The setter stores the value as given; a null is kept as null and is not turned
                // back into an empty string.
                author = value;
            }
        }

        /// <summary>
        /// The creator default comes from AssemblyVersion.csZ() and is taken when the instance is
        /// built; assigning Creator replaces it.
        /// </summary>
        private string creator = AssemblyVersion.csZ();
        /// <summary>
        /// Gets or sets PDF document creator information.
        /// </summary>
        public string Creator
        {
            get
            {
                return creator;
            }
            set
            {
                creator = value;
            }
        }

        private string keywords = String.Empty;
        /// <summary>
        /// Gets or sets PDF document keywords.
        /// </summary>
        public string Keywords
        {
            get
            {
                return keywords;
            }
            set
            {
                keywords = value;
            }
        }

        private string producer = String.Empty;
        /// <summary>
        /// Gets or sets PDF document producer information.
        /// </summary>
        public string Producer
        {
            get
            {
                return producer;
            }
            set
            {
                producer = value;
            }
        }

        private string subject = String.Empty;
        /// <summary>
        /// Gets or sets PDF document subject.
        /// </summary>
        public string Subject
        {
            get
            {
                return subject;
            }
            set
            {
                subject = value;
            }
        }


        private string title = String.Empty;
        /// <summary>
        /// Gets or sets PDF document title.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// DateTime.MinValue marks a date that has not been set; both date fields start with it.
        /// </summary>
        private DateTime creationDate = DateTime.MinValue;
        /// <summary>
        /// Gets or sets PDF document creation date.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                return creationDate;
            }
            set
            {
                // The value is stored without checks, so any DateTime, including MinValue, is
                // accepted.
                creationDate = value;
            }
        }

        private DateTime modificationDate = DateTime.MinValue;
        /// <summary>
        /// Gets or sets PDF document modification date.
        /// </summary>
        public DateTime ModificationDate
        {
            get
            {
                return modificationDate;
            }
            set
            {
                modificationDate = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentInfo"/> class.
        /// </summary>
        internal PdfDocumentInfo()
        {
        }
    }
}
