namespace Pdf2PrintService
{
    partial class Service1
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
