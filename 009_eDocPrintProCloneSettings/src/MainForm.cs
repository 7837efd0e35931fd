/*
 * Lets a user clear or copy per-printer settings kept in the registry, between a per-user store
 * under HKEY_CURRENT_USER and two machine-wide stores, Def and Man, under HKEY_LOCAL_MACHINE. It
 * can also set a machine-wide UI_disabled flag. The constructor fills the printer list, Load fills
 * the static page catalogue, and the Perform button acts on whichever radio button is checked. In
 * raw mode whole printer keys are emptied or replaced through ClearRegistry and the six-argument
 * CloneRegistry. Otherwise a SettingsTree dialog over the catalogue picks pages and values, and
 * ClearSettings or CloneSettings touch only those. Unless skip is set, the printer's plug-in keys
 * are cleared or copied first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EDocPort;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace eDocPrintProCloneSettings
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Catalogue of settings pages, shared by every instance. Each page names a subkey under a
		/// printer key and lists value names. Its Selected flags on pages and props are what
		/// CloneSettings and ClearSettings act on.
		/// </summary>
		private static List<eDocPage> pages = new List<eDocPage>();

		public MainForm()
		{
			InitializeComponent();
			// Without admin rights every action that writes under HKEY_LOCAL_MACHINE is disabled.
			// Clearing the user store and copying Def to the user store stay available, as both
			// write only under HKEY_CURRENT_USER.
			if (!Program.IsAdmin)
			{
				radioButtonClearDefault.Enabled = false;
				radioButtonClearMandatory.Enabled = false;
				radioButtonCopyDefault.Enabled = false;
				radioButtonCopyMandatory.Enabled = false;
				radioButtonCopyDefaultToMandatory.Enabled = false;
				radioButtonCopyMandatoryToDefault.Enabled = false;
				radioButtonEnableUI.Enabled = false;
				radioButtonDisableUI.Enabled = false;
				radioButtonEnableUI.Enabled = false;
				radioButtonDisableUI.Enabled = false;
			}
			Port port = new Port();
			int count = port.GetPrintersCount();
			// Port printer indices start at 1, and the combo already holds its designer item at
			// index 0. Each printer therefore lands at the combo index equal to its Port index,
			// which is why the Perform loops start at 1.
			for (short i = 1; i <= count; i++)
				comboBoxPrinters.Items.Add(port.GetPrinterNameFromIndex(i));
			// Items.Count is at least 1 because of the designer item, so index 0 is selected here.
			// That raises SelectedIndexChanged, which sets the Perform and UI radio button states.
			if (comboBoxPrinters.Items.Count > 0)
				comboBoxPrinters.SelectedIndex = 0;
		}

		/// <summary>
		/// Appends a fixed list of pages and props to the static list, and each call appends
		/// another full set. The first argument of each page and prop is its registry name, the
		/// second its caption.
		/// </summary>
		internal static void LoadPages()
		{
			// Page names such as Action and Bmp are subkeys of a printer key, and prop names are
			// value names inside that subkey, except Chain% on the Plugins page.
			eDocPage page = new eDocPage("Action", "Action");
			page.AddProp(new eDocProp("CmdLine", "Command line"));
			page.AddProp(new eDocProp("Enabled", "Enable action"));
			page.AddProp(new eDocProp("Events", "Fire events to connected applications"));
			page.AddProp(new eDocProp("Process", "Process"));
			page.AddProp(new eDocProp("Type", "Action type"));
			page.AddProp(new eDocProp("Wait", "Wait for complete printing"));
			pages.Add(page);

			page = new eDocPage("Bmp", "Bmp");
			page.AddProp(new eDocProp("BWResolution", "B & W resolution"));
			page.AddProp(new eDocProp("ColorResolution", "Color resolution"));
			page.AddProp(new eDocProp("Type", "Compression type"));
			pages.Add(page);

			page = new eDocPage("Destination", "Destination");
			page.AddProp(new eDocProp("ASCIIOutput", "Additional ASCII output"));
			page.AddProp(new eDocProp("AutoNumber", "Counter start"));
			page.AddProp(new eDocProp("DestFileType", "Destination type"));
			page.AddProp(new eDocProp("ExistsAction", "If the destination file exists"));
			page.AddProp(new eDocProp("Folder", "Destination folder"));
			page.AddProp(new eDocProp("Mode", "Saving mode"));
			page.AddProp(new eDocProp("Name", "File name"));
			page.AddProp(new eDocProp("UseLastFolder", "Process"));
			pages.Add(page);

			page = new eDocPage("Jpeg", "Jpeg");
			page.AddProp(new eDocProp("Quality", "Quality"));
			page.AddProp(new eDocProp("Resolution", "Resolution"));
			page.AddProp(new eDocProp("Type", "Color"));
			pages.Add(page);

			page = new eDocPage("PDF", "Pdf");
			page.AddProp(new eDocProp("AsciiFormat", "ASCII85 page encoding"));
			page.AddProp(new eDocProp("AutoRotate", "Auto-rotate pages"));
			page.AddProp(new eDocProp("CMYK2RGB", "Convert CMYK to RGB"));
			page.AddProp(new eDocProp("ColorCompression", "Color compression"));
			page.AddProp(new eDocProp("ColorDownsampleMethod", "Color resample method"));
			page.AddProp(new eDocProp("ColorSpace", "Color space"));
			page.AddProp(new eDocProp("Compatibility", "Compatibility"));
			page.AddProp(new eDocProp("CompressColor", "Color compress"));
			page.AddProp(new eDocProp("CompressGray", "Grayscale compress"));
			page.AddProp(new eDocProp("CompressMono", "B & W compress"));
			page.AddProp(new eDocProp("CompressPages", "Compress pages"));
			page.AddProp(new eDocProp("DownsampleColor", "Color resample"));
			page.AddProp(new eDocProp("DownsampleColorRes", "Color resample resolution"));
			page.AddProp(new eDocProp("DownsampleGray", "Grayscale resample"));
			page.AddProp(new eDocProp("DownsampleGrayRes", "Grayscale resample resolution"));
			page.AddProp(new eDocProp("DownsampleMono", "B & W resample"));
			page.AddProp(new eDocProp("DownsampleMonoRes", "B & W resample resolution"));
			page.AddProp(new eDocProp("EmbedAllFonts", "Color"));
			page.AddProp(new eDocProp("GrayCompression", "Grayscale compression"));
			page.AddProp(new eDocProp("GrayDownsampleMethod", "Grayscale resample method"));
			page.AddProp(new eDocProp("Linearize", "Optimize for fast web viewing"));
			page.AddProp(new eDocProp("MonoCompression", "B & W compression"));
			page.AddProp(new eDocProp("MonoDownsampleMethod", "B & W resample method"));
			page.AddProp(new eDocProp("Overprint", "Overprint"));
			page.AddProp(new eDocProp("PreserveHalftone", "Preserve halftone information"));
			page.AddProp(new eDocProp("PreserveOverprint", "Preserve overprint settings"));
			page.AddProp(new eDocProp("PreserveTransfer", "Preserve transfer functions"));
			page.AddProp(new eDocProp("SubsetFonts", "Embed all fonts"));
			page.AddProp(new eDocProp("SubsetFontsPercent", "Color"));
			pages.Add(page);

			page = new eDocPage("PdfA", "Pdf/A - 1b");
			page.AddProp(new eDocProp("Edit", "Edit metadata before printing"));
			page.AddProp(new eDocProp("PdfAAuthor", "Author"));
			page.AddProp(new eDocProp("PdfAKeywords", "Keywords"));
			page.AddProp(new eDocProp("PdfASubject", "Subject"));
			page.AddProp(new eDocProp("PdfATitle", "Title"));
			page.AddProp(new eDocProp("Show", "Show conversion errors"));
			pages.Add(page);

			page = new eDocPage("PdfA2", "Pdf/A - 2b");
			page.AddProp(new eDocProp("Edit", "Edit metadata before printing"));
			page.AddProp(new eDocProp("PdfAAuthor", "Author"));
			page.AddProp(new eDocProp("PdfAKeywords", "Keywords"));
			page.AddProp(new eDocProp("PdfASubject", "Subject"));
			page.AddProp(new eDocProp("PdfATitle", "Title"));
			page.AddProp(new eDocProp("Show", "Show conversion errors"));
			pages.Add(page);

			page = new eDocPage("PdfA3", "Pdf/A - 3b");
			page.AddProp(new eDocProp("AttsDelete", "Delete file(s) after embedding"));
			page.AddProp(new eDocProp("AttsEnabled", "Enable PDF attachments"));
			page.AddProp(new eDocProp("AttExtensions", "Extensions"));
			page.AddProp(new eDocProp("AttsFile", "Attachments file(s)"));
			page.AddProp(new eDocProp("AttsFolder", "Attachments folder"));
			page.AddProp(new eDocProp("AttType", "Attachments selection mode"));
			page.AddProp(new eDocProp("Edit", "Edit metadata before printing"));
			page.AddProp(new eDocProp("EnableExtensions", "Extensions filter"));
			page.AddProp(new eDocProp("PdfAAuthor", "Author"));
			page.AddProp(new eDocProp("PdfAKeywords", "Keywords"));
			page.AddProp(new eDocProp("PdfASubject", "Subject"));
			page.AddProp(new eDocProp("PdfATitle", "Title"));
			page.AddProp(new eDocProp("Show", "Show conversion errors"));
			page.AddProp(new eDocProp("Silent", "Silent"));
			pages.Add(page);

			page = new eDocPage("ZUGFeRD", "ZUGFeRD");
			page.AddProp(new eDocProp("AttsDelete", "Delete file(s) after embedding"));
			page.AddProp(new eDocProp("AttsEnabled", "Enable PDF attachments"));
			page.AddProp(new eDocProp("AttExtensions", "Extensions"));
			page.AddProp(new eDocProp("AttsFile", "Attachments file(s)"));
			page.AddProp(new eDocProp("AttsFolder", "Attachments folder"));
			page.AddProp(new eDocProp("AttsType", "Attachments selection mode"));
			page.AddProp(new eDocProp("Edit", "Edit metadata before printing"));
			page.AddProp(new eDocProp("EnableExtensions", "Extensions filter"));
			page.AddProp(new eDocProp("InvoiceDelete", "Delete invoice after processing"));
			page.AddProp(new eDocProp("InvoiceFile", "Invoice path"));
			page.AddProp(new eDocProp("InvoiceOption", "Invoice selection option"));
			page.AddProp(new eDocProp("InvoiceProfile", "Invoice profile"));
			page.AddProp(new eDocProp("InvoiceStandard", "Invoice standard"));
			page.AddProp(new eDocProp("PdfAAuthor", "Author"));
			page.AddProp(new eDocProp("PdfAKeywords", "Keywords"));
			page.AddProp(new eDocProp("PdfASubject", "Subject"));
			page.AddProp(new eDocProp("PdfATitle", "Title"));
			page.AddProp(new eDocProp("Show", "Show conversion errors"));
			page.AddProp(new eDocProp("Silent", "Silent"));
			pages.Add(page);

			page = new eDocPage("Plugins", "Plugins");
			page.AddProp(new eDocProp("Ask Chain", "Ask the plug-ins chain during printing-"));
			// Chain% is not a real value name: CloneSettings expands it into the numbered Chain
			// values plus ChainCount.
			page.AddProp(new eDocProp("Chain%", "Chains"));
			page.AddProp(new eDocProp("Current chain", "Current chain"));
			page.AddProp(new eDocProp("Delete document", "Delete document after processing"));
			page.AddProp(new eDocProp("Enabled", "Enable plugings chain processing"));
			pages.Add(page);

			page = new eDocPage("Png", "Png");
			page.AddProp(new eDocProp("BWResolution", "B & W resolution"));
			page.AddProp(new eDocProp("ColorResolution", "Color resolution"));
			page.AddProp(new eDocProp("Type", "Compression type"));
			pages.Add(page);

			page = new eDocPage("PostScript", "Advanced");
			page.AddProp(new eDocProp("Download", "TrueType Font Download"));
			page.AddProp(new eDocProp("Errors", "Send Error Handler"));
			page.AddProp(new eDocProp("Font", "ICM TrueType Font"));
			page.AddProp(new eDocProp("Intent", "ICM Intent"));
			page.AddProp(new eDocProp("Level", "Language Level"));
			page.AddProp(new eDocProp("Method", "ICM Method"));
			page.AddProp(new eDocProp("Mirror", "Mirrored Output"));
			page.AddProp(new eDocProp("Output", "Postscript Output Option"));
			page.AddProp(new eDocProp("PDF", "PDF Fonts Optimal Settings"));
			page.AddProp(new eDocProp("Scale", "Scaling"));
			pages.Add(page);

			page = new eDocPage("Standard", "Paper/Layout");
			page.AddProp(new eDocProp("Application", "Use application paper settings"));
			page.AddProp(new eDocProp("Color", "Color"));
			page.AddProp(new eDocProp("Esf", "Settings Profile"));
			page.AddProp(new eDocProp("Order", "Page Order"));
			page.AddProp(new eDocProp("Orientation", "Orientation"));
			page.AddProp(new eDocProp("PFormats", "Page formats"));
			page.AddProp(new eDocProp("PPS", "Pages per sheet"));
			page.AddProp(new eDocProp("PSize", "Paper size"));
			page.AddProp(new eDocProp("Resolution", "Resolution"));
			page.AddProp(new eDocProp("UM", "UM"));
			pages.Add(page);

			page = new eDocPage("Tiff", "Tiff");
			page.AddProp(new eDocProp("BWCompression", "B & W compression"));
			page.AddProp(new eDocProp("BWResolution", "B & W resolution"));
			page.AddProp(new eDocProp("ColorCompression", "Color compression"));
			page.AddProp(new eDocProp("ColorQuality", "Color quality"));
			page.AddProp(new eDocProp("ColorResolution", "Color resolution"));
			page.AddProp(new eDocProp("GrayQuality", "Grayscale quality"));
			page.AddProp(new eDocProp("SinglePage", "Split to single page files"));
			page.AddProp(new eDocProp("Subsampling", "Subsampling"));
			page.AddProp(new eDocProp("Type", "B % W / color"));
			pages.Add(page);
		}

		/// <summary>
		/// Fills the page catalogue when the form loads, before Perform can hand it to the
		/// SettingsTree dialog.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			LoadPages();
		}

		/// <summary>
		/// Clears every plug-in's data for one printer. Plug-in data sits under a Plugins key
		/// beside the store: for the per-user store that is key + Plugins. For Def or Man the last
		/// segment is dropped first, so both machine stores share one Plugins key. Example:
		/// "A\B\Def\" trims to "A\B\Def", the last backslash precedes Def, and sk becomes
		/// "A\B\Plugins\".
		/// </summary>
		private static void ClearPluginRegistry(bool localMachine, string key, string printer)
		{
			// delete plugins
			int i = key.TrimEnd('\\').LastIndexOf('\\');
			string sk = "";
			if (!localMachine)
				sk = key + "\\Plugins\\";
			else
				sk = key.Substring(0, i) + "\\Plugins\\";

			RegistryKey rk;
			List<string> list = new List<string>();
			if (localMachine)
				rk = Registry.LocalMachine.OpenSubKey(sk, true);
			else
				rk = Registry.CurrentUser.OpenSubKey(sk, true);
			// Plug-in names are gathered and the key closed before clearing, so each ClearRegistry
			// call opens its own path.
			if (rk != null)
			{
				list.AddRange(rk.GetSubKeyNames());
				rk.Close();
				rk.Dispose();
			}
			// Each plug-in goes to ClearRegistry with skip false, which empties sk + plug-in + "\"
			// + printer but keeps that emptied key.
			foreach (string s in list)
				ClearRegistry(localMachine, sk + s, printer, false);
		}

		/// <summary>
		/// Copies each plug-in's subkey for one printer from one store's Plugins key to the
		/// other's. Both keys must end in the printer name: that last segment is dropped and
		/// Plugins appended, and the printer name taken from key1 is used on both sides. Example:
		/// key1 "A\B\P1" gives sk1 "A\B\Plugins" and sk "P1", so Plugins\&lt;plug-in&gt;\P1 is
		/// copied.
		/// </summary>
		internal static void ClonePluginRegistry(bool localMachine1, string key1, bool localMachine2, string key2)
		{
			int i = key1.LastIndexOf('\\');
			string sk1 = key1.Substring(0, i) + "\\Plugins";
			int j = key2.LastIndexOf('\\');
			string sk2 = key2.Substring(0, j) + "\\Plugins";
			string sk = key1.Substring(i + 1);

			RegistryKey rk;
			List<string> list = new List<string>();
			if (localMachine1)
				rk = Registry.LocalMachine.OpenSubKey(sk1, true);
			else
				rk = Registry.CurrentUser.OpenSubKey(sk1, true);
			if (rk != null)
			{
				list.AddRange(rk.GetSubKeyNames());
				rk.Close();
				rk.Dispose();
			}
			foreach (string s in list)
			{
				RegistryKey rk1 = null;
				RegistryKey rk2 = null;
				if (localMachine1)
					rk1 = Registry.LocalMachine.OpenSubKey(sk1 + "\\" + s + "\\" + sk);
				else
					rk1 = Registry.CurrentUser.OpenSubKey(sk1 + "\\" + s + "\\" + sk);
				// Plug-ins with no data for this printer are skipped, so no empty target key is
				// created for them.
				if (rk1 != null)
				{
					if (localMachine2)
						rk2 = Registry.LocalMachine.CreateSubKey(sk2 + "\\" + s + "\\" + sk);
					else
						rk2 = Registry.CurrentUser.CreateSubKey(sk2 + "\\" + s + "\\" + sk);
					if (rk2 != null)
					{
						// Copies into the target without deleting anything there, so target values
						// absent from the source survive.
						CloneRegistry(rk1, rk2);
						rk2.Close();
						rk2.Dispose();
					}
					rk1.Close();
					rk1.Dispose();
				}
			}
		}

		/// <summary>
		/// Empties key\printer: plug-in data first unless skip is true, then every subkey tree and
		/// every value. The printer key itself stays, and a missing key does nothing.
		/// </summary>
		internal static void ClearRegistry(bool localMachine, string key, string printer, bool skip)
		{
			if (!skip)
				ClearPluginRegistry(localMachine, key, printer);

			RegistryKey rk;
			if (localMachine)
				rk = Registry.LocalMachine.OpenSubKey(key + "\\" + printer, true);
			else
				rk = Registry.CurrentUser.OpenSubKey(key + "\\" + printer, true);
			if (rk != null)
			{
				// DeleteSubKeyTree removes each child branch whole; the printer key's own values
				// are deleted after.
				string[] subKeyNames = rk.GetSubKeyNames();
				foreach (string s in subKeyNames)
					rk.DeleteSubKeyTree(s);

				// delete all values
				string[] valueNames = rk.GetValueNames();
				foreach (string s in valueNames)
					rk.DeleteValue(s);
				rk.Close();
				rk.Dispose();
			}
		}

		/// <summary>
		/// Recursively copies every value and subkey of rk1 into rk2, creating target subkeys as
		/// needed. Nothing is removed from rk2, so the result is a merge; the six-argument overload
		/// empties its target first to get a replacement. The caller owns and closes rk1 and rk2.
		/// </summary>
		internal static void CloneRegistry(RegistryKey rk1, RegistryKey rk2)
		{
			// Copy all values
			foreach (string valueName in rk1.GetValueNames())
			{
				// SetValue with an object infers the registry value kind from the value's runtime
				// type.
				rk2.SetValue(valueName, rk1.GetValue(valueName));
			}

			//Copy all subKeys
			foreach (string subKeyName in rk1.GetSubKeyNames())
			{
				using (RegistryKey subKey = rk1.OpenSubKey(subKeyName))
				{
					if (rk1 != null)
					{
						using (RegistryKey subKey2 = rk2.CreateSubKey(subKeyName))
						{
							if (subKey2 != null)
							{
								CloneRegistry(subKey, subKey2);
								subKey2.Close();
							}
						}
						subKey.Close();
					}
				}
			}
		}

		/// <summary>
		/// Same merge as the two-argument overload, used for whole printer keys. It leaves out a
		/// Plugins child of the per-user root key, whose data ClonePluginRegistry handles.
		/// </summary>
		internal static void CloneRegistry(RegistryKey rk1, RegistryKey rk2, string printer)
		{
			// Copy all values
			foreach (string valueName in rk1.GetValueNames())
			{
				rk2.SetValue(valueName, rk1.GetValue(valueName));
			}

			//Copy all subKeys
			foreach (string subKeyName in rk1.GetSubKeyNames())
			{
				using (RegistryKey subKey = rk1.OpenSubKey(subKeyName))
				{
					// rk1.Name includes the hive prefix, so only its tail is compared with the
					// per-user root path.
					if(subKeyName == "Plugins" && rk1.Name.EndsWith(@"MAY Computer\eDocPrintPro"))
						continue;
					if (rk1 != null)
					{
						using (RegistryKey subKey2 = rk2.CreateSubKey(subKeyName))
						{
							if (subKey2 != null)
							{
								CloneRegistry(subKey, subKey2, printer);
								subKey2.Close();
								subKey2.Dispose();
							}
						}
						subKey.Close();
					}
				}
			}
		}

		/// <summary>
		/// Replaces the target printer key with a copy of the source. Per-user paths lose their Def
		/// or Man segment because that store has none. The target key is created if missing, but it
		/// is emptied and filled only when the source key exists; with no source it is left as it
		/// was.
		/// </summary>
		internal static void CloneRegistry(bool localMachine1, string key1, bool localMachine2, string key2, string printer, bool skip)
		{
			if (!localMachine1)
				key1 = key1.Replace("\\Def\\", "\\").Replace("\\Man\\", "\\");
			if (!localMachine2)
				key2 = key2.Replace("\\Def\\", "\\").Replace("\\Man\\", "\\");

			// Plug-in data sits beside the store key, so the printer name is appended and the Def or
			// Man level dropped before ClonePluginRegistry drops the last segment. For printer "P1",
			// "SOFTWARE\GalviVel\eDocPrintPro\Def\" becomes "SOFTWARE\GalviVel\eDocPrintPro\P1",
			// which is then read as Plugins\<plug-in>\P1 under eDocPrintPro.
			if (!skip)
				ClonePluginRegistry(localMachine1, (key1 + printer).Replace("\\Def\\", "\\").Replace("\\Man\\", "\\"), localMachine2, (key2 + printer).Replace("\\Def\\", "\\").Replace("\\Man\\", "\\"));

			RegistryKey rk1;
			if (localMachine1)
				rk1 = Registry.LocalMachine.OpenSubKey(key1 + printer, true);
			else
				rk1 = Registry.CurrentUser.OpenSubKey(key1 + printer, true);

			RegistryKey rk2;
			if (localMachine2)
				rk2 = Registry.LocalMachine.CreateSubKey(key2 + printer);
			else
				rk2 = Registry.CurrentUser.CreateSubKey(key2 + printer);

			// delete all
			if (rk1 != null && rk2 != null)
			{
				// Emptying the target first makes the result an exact copy rather than a merge
				// with old values.
				string[] subKeyNames = rk2.GetSubKeyNames();
				foreach (string s in subKeyNames)
					rk2.DeleteSubKeyTree(s);

				// delete all values
				string[] valueNames = rk2.GetValueNames();
				foreach (string s in valueNames)
					rk2.DeleteValue(s);

				CloneRegistry(rk1, rk2, printer);
			}
			// Both keys are closed here whatever happened, since the nested CloneRegistry overload
			// leaves them open.
			if (rk1 != null)
			{
				rk1.Close();
				rk1.Dispose();
			}
			if (rk2 != null)
			{
				rk2.Close();
				rk2.Dispose();
			}
		}

		/// <summary>
		/// Acts on the checked radio button. All radio buttons sit directly on the form and exclude
		/// each other, so at most one action runs per click. The UI flag comes first, then raw
		/// whole-key operations when checkBoxRaw is ticked, then the selective mode through
		/// SettingsTree.
		/// </summary>
		private void buttonPerorm_Click(object sender, EventArgs e)
		{
			// The UI flag is one machine-wide value written outside any printer key.
			if (radioButtonEnableUI.Checked || radioButtonDisableUI.Checked)
			{
				using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GalviVel\eDocPrintPro"))
				{
					if (rk != null)
					{
						// Enable writes "no" and disable writes "yes", as the value records
						// whether the UI is disabled.
						rk.SetValue("UI_disabled", radioButtonEnableUI.Checked ? "no" : "yes");
						rk.Close();
					}
				}
				MessageBox.Show(Properties.Resources.confirm);
			}
			else if (checkBoxRaw.Checked)
			{
				// With SelectedIndex 0 the loop visits every printer from index 1 to Count-1,
				// otherwise only the selected one. Example: items [entry0, P1, P2] with
				// SelectedIndex 2 skips i = 1 and handles P2 only.
				for (int i = 1; i < comboBoxPrinters.Items.Count; i++)
				{
					if ((comboBoxPrinters.SelectedIndex > 0) && (comboBoxPrinters.SelectedIndex != i))
						continue;
					string printer = comboBoxPrinters.Items[i].ToString();

					if (radioButtonClearUser.Checked)
						ClearRegistry(false, @"Software\MAY Computer\eDocPrintPro\", printer, checkBoxSkip.Checked);
					if (radioButtonClearDefault.Checked)
						ClearRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", printer, checkBoxSkip.Checked);
					if (radioButtonClearMandatory.Checked)
						ClearRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", printer, checkBoxSkip.Checked);
					// CopyDefault and CopyMandatory copy from the per-user store into Def or Man;
					// CopyDefaultToUser copies Def into the per-user store.
					if (radioButtonCopyDefault.Checked)
						CloneRegistry(false, @"Software\MAY Computer\eDocPrintPro\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", printer, checkBoxSkip.Checked);
					if (radioButtonCopyMandatory.Checked)
						CloneRegistry(false, @"Software\MAY Computer\eDocPrintPro\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", printer, checkBoxSkip.Checked);
					if (radioButtonCopyDefaultToMandatory.Checked)
						CloneRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", printer, checkBoxSkip.Checked);
					if (radioButtonCopyMandatoryToDefault.Checked)
						CloneRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", printer, checkBoxSkip.Checked);
				   if (radioButtonCopyDefaultToUser.Checked)
						CloneRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", false, @"Software\MAY Computer\eDocPrintPro\", printer, checkBoxSkip.Checked);

				}
				MessageBox.Show(Properties.Resources.confirm);
			}
			else
			{
				// Selections are reset before the dialog opens, so flags from an earlier run are
				// not reused by the clear and clone methods.
				foreach (eDocPage page in pages)
					page.ClearSelection();
				string s = "";
				// The dialog title is the checked radio button's text with trailing asterisks
				// removed and key words capitalised. For example "copy user settings to default*"
				// becomes "copy User Settings to Default".
				foreach (Control ctrl in Controls)
					if (ctrl.GetType() == typeof(RadioButton))
						if (((RadioButton)ctrl).Checked)
							s = ((RadioButton)ctrl).Text.TrimEnd('*');
				s = s.Replace("user", "User").Replace("default", "Default").Replace("mandatory", "Mandatory").Replace("settings", "Settings");
				using (SettingsTree st = new SettingsTree(pages.ToArray()))
				{
					st.Text = s;
					if (st.ShowDialog() == DialogResult.OK)
					{
						// Same printer selection as in raw mode. Here ClearSettings takes the
						// store key and printer separately, while CloneSettings takes full printer
						// paths.
						for (int i = 1; i < comboBoxPrinters.Items.Count; i++)
						{
							if ((comboBoxPrinters.SelectedIndex > 0) && (comboBoxPrinters.SelectedIndex != i))
								continue;
							string printer = comboBoxPrinters.Items[i].ToString();

							if (radioButtonClearUser.Checked)
								ClearSettings(false, @"Software\MAY Computer\eDocPrintPro", printer, checkBoxSkip.Checked);
							if (radioButtonClearDefault.Checked)
								ClearSettings(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def", printer, checkBoxSkip.Checked);
							if (radioButtonClearMandatory.Checked)
								ClearSettings(true, @"SOFTWARE\GalviVel\eDocPrintPro\Man", printer, checkBoxSkip.Checked);
							if (radioButtonCopyDefault.Checked)
								CloneSettings(false, @"Software\MAY Computer\eDocPrintPro\" + printer, @"SOFTWARE\GalviVel\eDocPrintPro\Def\" + printer, checkBoxSkip.Checked);
							if (radioButtonCopyMandatory.Checked)
								CloneSettings(false, @"Software\MAY Computer\eDocPrintPro\" + printer, @"SOFTWARE\GalviVel\eDocPrintPro\Man\" + printer, checkBoxSkip.Checked);
							if (radioButtonCopyDefaultToMandatory.Checked)
								CloneSettings(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\" + printer, @"SOFTWARE\GalviVel\eDocPrintPro\Man\" + printer, checkBoxSkip.Checked);
							if (radioButtonCopyMandatoryToDefault.Checked)
								CloneSettings(true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\" + printer, @"SOFTWARE\GalviVel\eDocPrintPro\Def\" + printer, checkBoxSkip.Checked);
							// Only this copy passes lm2 false, so CloneSettings writes into
							// HKEY_CURRENT_USER.
							if (radioButtonCopyDefaultToUser.Checked)
								CloneSettings(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\" + printer, @"Software\MAY Computer\eDocPrintPro\" + printer, checkBoxSkip.Checked, false);
						}
					}
				}
				MessageBox.Show(Properties.Resources.confirm);
			}
		}


		/// <summary>
		/// Copies only the selected settings of selected pages, into HKEY_LOCAL_MACHINE unless lm2
		/// is false. A setting missing from the source leaves the target
		/// value unchanged. Any exception shows a message and ends this printer's remaining pages,
		/// while the caller goes on with the next printer.
		/// </summary>
		internal static void CloneSettings(bool lm, string key1, string key2, bool skip, bool lm2 = true)
		{
			if (!skip)
				ClonePluginRegistry(lm, key1, lm2, key2);
			try
			{
				foreach (eDocPage page in pages)
				{
					if (!page.Selected) continue;

					RegistryKey regkey1 = null;
					// The source page key is opened read-only, while CreateSubKey opens or creates
					// the target page key. The target key can therefore appear even when the
					// source page is absent.
					if (lm)
						regkey1 = Registry.LocalMachine.OpenSubKey(key1 + "\\" + page.Name);
					else
						regkey1 = Registry.CurrentUser.OpenSubKey(key1 + "\\" + page.Name);
					RegistryKey regkey2 = (lm2 ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(key2 + "\\" + page.Name);
					if (regkey1 != null && regkey2 != null)
					{
						foreach (eDocProp prop in page.GetProps())
						{
							if (!prop.Selected) continue;

							// Chain% copies the numbered chain values: Chain1, Chain2 and so on
							// are copied until the first missing number, and ChainCount is set to
							// how many were copied. Example: source Chain1, Chain2 and Chain4 give
							// Chain1, Chain2 and ChainCount 2. Chain4 is not copied, and higher
							// Chain values already in the target stay.
							if ((page.Name == "Plugins") && (prop.Name == "Chain%"))
							{
								int chainCount = 0;
								int i = 1;
								while (true)
								{
									object val = regkey1.GetValue("Chain" + i.ToString());
									if (val == null)
									{
										regkey2.SetValue("ChainCount", chainCount);
										break;
									}
									regkey2.SetValue("Chain" + i.ToString(), val);
									chainCount++;
									i++;
								}
								continue;
							}
							object value = regkey1.GetValue(prop.Name);
							if (value != null)
								regkey2.SetValue(prop.Name, value);
						}
					}
					if (regkey1 != null)
						regkey1.Close();
					if (regkey2 != null)
						regkey2.Close();

				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Deletes only the selected values of selected pages under key\printer\page, after
		/// clearing plug-in data unless skip is set. Keys stay in place and a missing page key is
		/// passed over. An exception shows a message and ends the remaining pages for this printer.
		/// </summary>
		internal static void ClearSettings(bool localMachine, string key, string printer, bool skip)
		{
			if (!skip)
				ClearPluginRegistry(localMachine, key, printer);
			try
			{
				foreach (eDocPage page in pages)
				{
					if (!page.Selected) continue;

					RegistryKey regkey;
					if (localMachine)
						regkey = Registry.LocalMachine.OpenSubKey(key + "\\" + printer + "\\" + page.Name, true);
					else
						regkey = Registry.CurrentUser.OpenSubKey(key + "\\" + printer + "\\" + page.Name, true);
					if (regkey != null)
					{
						// Checking names first keeps DeleteValue from being called for a value
						// that does not exist, which would throw.
						HashSet<string> valNames = new HashSet<string>(regkey.GetValueNames());
						foreach (eDocProp prop in page.GetProps())
						{
							if (!prop.Selected) continue;

							if (valNames.Contains(prop.Name))
								regkey.DeleteValue(prop.Name);
						}
						regkey.Close();
						regkey.Dispose();
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Every radio button's CheckedChanged handler re-evaluates whether Perform may run.
		/// </summary>
		private void radioButtonClearUser_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonClearDefault_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonClearMandatory_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonCopyDefault_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonCopyMandatory_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		/// <summary>
		/// Perform is enabled only when one of the form's ten radio buttons is checked and a combo
		/// item is selected.
		/// </summary>
		private void EnablePerform()
		{
			buttonPerform.Enabled = (radioButtonClearUser.Checked ||
									radioButtonClearDefault.Checked ||
									radioButtonClearMandatory.Checked ||
									radioButtonCopyDefault.Checked ||
									radioButtonCopyMandatory.Checked ||
									radioButtonEnableUI.Checked ||
											   radioButtonCopyDefaultToUser.Checked ||
									radioButtonDisableUI.Checked ||
									radioButtonCopyDefaultToMandatory.Checked ||
									radioButtonCopyMandatoryToDefault.Checked) &&
									(comboBoxPrinters.SelectedIndex >= 0);
		}

		/// <summary>
		/// The UI flag options are enabled only for index 0 with admin rights. Leaving index 0
		/// disables and unchecks them. EnablePerform runs before the unchecking, and the
		/// CheckedChanged events that the unchecking raises recompute it.
		/// </summary>
		private void comboBoxPrinters_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnablePerform();
			if (comboBoxPrinters.SelectedIndex == 0 && Program.IsAdmin)
			{
				radioButtonEnableUI.Enabled = true;
				radioButtonDisableUI.Enabled = true;
			}
			else
			{
				radioButtonEnableUI.Enabled = false;
				radioButtonDisableUI.Enabled = false;
				radioButtonEnableUI.Checked = false;
				radioButtonDisableUI.Checked = false;
			}
		}

		/// <summary>
		/// Handles CheckedChanged of radioButtonCopyDefaultToMandatory, as wired in
		/// InitializeComponent.
		/// </summary>
		private void radioButtonCopyUserToMandatory_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonCopyMandatoryToDefault_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonEnableUI_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

		private void radioButtonDisableUi_CheckedChanged(object sender, EventArgs e)
		{
			EnablePerform();
		}

	   private void radioButtonCopyDefaultToUser_CheckedChanged(object sender, EventArgs e)
	   {
		   EnablePerform();
	   }
   }
}
