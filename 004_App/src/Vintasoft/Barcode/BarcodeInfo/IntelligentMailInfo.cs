using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Stores the information about found Intelligent Mail Barcode.
    /// </summary>
    public class IntelligentMailInfo : BarcodeInfo1D
    {

        #region Fields

        /// <summary>
        /// Parts start empty so joining them before every Set call still gives text. A null passed
        /// to a Set method joins as nothing.
        /// </summary>
        string _barcodeID = "";
        string _serviceTypeID = "";
        string _mailerID = "";
        string _serialNumber = "";
        string _routingZIPCode = "";

        #endregion



        #region Constructors

        internal IntelligentMailInfo()
        {
            base.Type = BarcodeType.IntelligentMail;

            // Null marks the value as not yet built, so the first read of Value joins the parts.
            this.m_sValue = null;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the Barcode Identification (Tracking code) of Intelligent Mail Barcode.
        /// </summary>
        public string BarcodeID { get { return _barcodeID; } }

        /// <summary>
        /// Gets the Service Type Identification of Intelligent Mail Barcode.
        /// </summary>
        public string ServiceTypeID { get { return _serviceTypeID; } }

        /// <summary>
        /// Gets the Mailer ID of Intelligent Mail Barcode.
        /// </summary>
        public string MailerID { get { return _mailerID; } }

        /// <summary>
        /// Gets the Serial Number of Intelligent Mail Barcode.
        /// </summary>
        public string SerialNumber { get { return _serialNumber; } }

        /// <summary>
        /// Gets the Routing Code of Intelligent Mail Barcode. 
        /// </summary>
        public string RoutingZIPCode { get { return _routingZIPCode; } }

        /// <summary>
        /// Gets the Indetifiers.
        /// </summary>
        public override string Value
        {
            get
            {
                // Built on first read and kept, so Set calls made after that read do not change
                // Value. An empty cached text is rebuilt on every read. For example, parts "00",
                // "270", "123456", "200800001" and "" give "00270123456200800001".
                if (this.m_sValue == null || this.m_sValue == "")
                    this.m_sValue = this.BarcodeID + this.ServiceTypeID + this.MailerID + this.SerialNumber + this.RoutingZIPCode;
                return this.m_sValue;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Set methods only store their part; Value joins the parts in a fixed order.
        /// </summary>
        internal void SetServiceTypeId(string sServiceTypeID)
        {
            this._serviceTypeID = sServiceTypeID;
        }

        internal void SetMailerId(string sMailerID)
        {
            this._mailerID = sMailerID;
        }

        internal void SetSerialNumber(string sSerialNumber)
        {
            this._serialNumber = sSerialNumber;
        }
        internal void SetBarcodeId(string sBarcodeID)
        {
            this._barcodeID = sBarcodeID;
        }

        internal void SetRoutingZipCode(string sRoutinCode)
        {
            this._routingZIPCode = sRoutinCode;
        }

        #endregion

    }
}
