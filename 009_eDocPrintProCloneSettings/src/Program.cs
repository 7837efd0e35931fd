/*
 * Reads command-line switches and either shows usage, runs registry clear or copy for one named
 * printer or for every printer the port object reports, writes the enable/disable flag, or opens
 * the main window. GetParam finds a "/name=value" switch and reports its position through a ref
 * index, which Main reuses to tell found from missing and to read the target words that follow the
 * action switch.
 */
namespace eDocPrintProCloneSettings
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Security.Principal;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;

	static class Program
	{
		/// <summary>
		/// Set once at the start of Main from the current Windows identity's membership in the
		/// built-in Administrators role.
		/// </summary>
		internal static bool IsAdmin = false;

		/// <summary>
		/// Returns the text after '=' in the first argument whose name matches case-insensitively
		/// after trimming slashes, with quotes removed; index gets that argument's position or -1.
		/// A bare "/plugins" sets index but returns "", as does a value holding another '=', since
		/// the split then yields more than two parts.
		/// </summary>
		private static string GetParam(string[] args, string name, ref int index)
		{
			string result = "";
			index = -1;
			for (int i = 0; i < args.Length; i++)
			{
				string[] part = args[i].Split('=');
				if (part[0].Trim('/').ToLower() == name.ToLower())
				{
					if (part.Length == 2)
					{
						result = part[1].Trim('"');
					}
					index = i;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
			{
				WindowsPrincipal principal = new WindowsPrincipal(identity);
				IsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
			}

			// Every GetParam call overwrites index, so each test must follow its own lookup.
			int index = 0;
			GetParam(args, "help", ref index);
			if (index < 0)
			{
				GetParam(args, "?", ref index);
			}
			if (index >= 0)
			{
				string help = "/help\r\n";
				help += "/?\r\n\r\n";

				help += "[/printer=[\"]printer_name[\"] ]/action=clear <target> [/plugins]\r\n";
				help += "[/printer=[\"]printer_name>[\"] ]/action=copy <target1> <target2> [/plugins]\r\n";
				help += "[/printer=[\"]printer_name[\"] ]/action=enable\r\n";
				help += "[/printer=[\"]printer_name[\"] ]/action=disable\r\n\r\n";
			
				help += "<target...> user | def[ault] | man[datory]\r\n";

				MessageBox.Show(help);
			}
			else
			{
				bool keepPlugins = false;
				GetParam(args, "plugins", ref index);
				if (index >= 0)
				{
					keepPlugins = true;
				}

				List<string> printers = new List<string>();
				string printer = GetParam(args, "printer", ref index);
				// An empty "/printer=" value falls back to every printer, numbered from 1 to the
				// port's count.
				if (index >= 0 && printer.Length > 0)
				{
					printers.Add(printer);
				}
				else
				{
					EDocPort.Port port = new EDocPort.Port();
					int pcount = port.GetPrintersCount();
					for (short i = 1; i <= pcount; i++)
					{
						printers.Add(port.GetPrinterNameFromIndex(i));
					}
				}

				// Example: "/action=copy user def" gives action "copy" at index 0, so the targets
				// are args[1] and args[2].
				string action = GetParam(args, "action", ref index).ToLower();
				if (index >= 0)
				{
					// The length checks require the target words after the action switch; without
					// them the action is skipped.
					if (action == "clear" && index < args.Length - 1)
					{
						string target = args[index + 1].ToLower();

						if (target == "user")
						{
							foreach (string prn in printers)
							{
								// Plugin settings are included unless "/plugins" was given, hence
								// !keepPlugins.
								MainForm.ClearRegistry(false, @"Software\MAY Computer\eDocPrintPro\", prn, !keepPlugins);
							}
						}
						// Prefix matching accepts "def" and "default" (likewise "man"), while
						// "user" must match exactly; the first helper argument is false only for
						// the per-user path.
						if (target.StartsWith("def"))
						{
							foreach (string prn in printers)
							{
								MainForm.ClearRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", prn, !keepPlugins);
							}
						}
						if (target.StartsWith("man"))
						{
							foreach (string prn in printers)
							{
								MainForm.ClearRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", prn, !keepPlugins);
							}
						}
					}

					if (action == "copy" && index < args.Length - 2)
					{
						string target1 = args[index + 1].ToLower();
						string target2 = args[index + 2].ToLower();
						if (target1 == "user")
						{
							if (target2.StartsWith("def"))
							{
								foreach (string prn in printers)
								{
									MainForm.CloneRegistry(false, @"Software\MAY Computer\eDocPrintPro\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", prn, !keepPlugins);
								}
							}
							if (target2.StartsWith("man"))
							{
								foreach (string prn in printers)
								{
									MainForm.CloneRegistry(false, @"Software\MAY Computer\eDocPrintPro\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", prn, !keepPlugins);
								}
							}
						}
						if (target1.StartsWith("def"))
						{
							if (target2 == "user")
							{
								foreach (string prn in printers)
								{
									MainForm.CloneRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", false, @"Software\MAY Computer\eDocPrintPro\", prn, !keepPlugins);
								}
							}
							if (target2.StartsWith("man"))
							{
								foreach (string prn in printers)
								{
									MainForm.CloneRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", prn, !keepPlugins);
								}
							}
						}
						if (target1.StartsWith("man") && target2.StartsWith("def"))
						{
							foreach (string prn in printers)
							{
								MainForm.CloneRegistry(true, @"SOFTWARE\GalviVel\eDocPrintPro\Man\", true, @"SOFTWARE\GalviVel\eDocPrintPro\Def\", prn, !keepPlugins);
							}

						}
					}

					if (action == "enable")
					{
						foreach (string prn in printers)
						{
							using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GalviVel\eDocPrintPro"))
							{
								if (key != null)
								{
									key.SetValue("UI_disabled", "no");
									key.Close();
								}
							}
						}
					}

					if (action == "disable")
					{
						foreach (string prn in printers)
						{
							using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GalviVel\eDocPrintPro"))
							{
								if (key != null)
								{
									key.SetValue("UI_disabled", "yes");
									key.Close();
								}
							}
						}
					}
				}

				// Only a run with no arguments opens the window; any arguments end the program
				// after the command-line work.
				if (args.Length == 0)
				{
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
					Application.Run(new MainForm());
				}
			}
		}
	}
}
