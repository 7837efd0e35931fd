namespace Pdf2PrintService
{
    partial class PrintService
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
