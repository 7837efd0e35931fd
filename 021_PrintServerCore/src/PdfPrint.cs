using NETCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Print;
using Vintasoft.Imaging.Pdf.Tree;
using Shell = NETCommon.Shell;

namespace PrintServer.Core
{
	public class PdfPrint
	{
		[DllImport("Winspool.drv")]
		static extern int GetDefaultPrinter(StringBuilder buf, ref int size);

		private static int timeout = 120; // Таймаут печати
		private static Size maxResolutionDPI = new Size(0, 0);
		private static int maxMemoryMB = 0;

		public static bool EnableChildProcessAdvPrinting { get; set; } = false;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void InitLicense()
		{
			Log2.Common.LogFileEx.Init("Debug_log2");
        }

        private enum ZoomType
		{
			Fit,
			FitWidth,
			FitHeight,
			Custom
		}

		public static int TimeoutSec
		{
			get { return timeout; }
			set { timeout = value; }
		}

		public static Size MaxResolutionDPI
		{
			get { return maxResolutionDPI; }
			set { maxResolutionDPI = value; }
		}

		public static int MaxMemoryMB
		{
			get { return maxMemoryMB; }
			set { maxMemoryMB = value; }
		}

		private static Rectangle BestFitRect(RectangleF src, RectangleF dst)
		{
			double prc, prcY;
			return FitRect(src, dst, ZoomType.Fit, out prc, out prcY);
		}

		private static Rectangle FitRect(RectangleF src, RectangleF dst, ZoomType zt, out double prc, out double prcY)
		{
			if (zt == ZoomType.FitWidth)
			{
				prc = dst.Width * 100.0f / src.Width;
				Rectangle r = new Rectangle(0, 0, (int)dst.Width, (int)((double)(src.Height * prc) / 100.0));
				if (r.Height > dst.Height) r.Width -= 20;
				prc = r.Width * 100 / src.Width;
				prcY = r.Height * 100 / src.Height;
				return r;
			}
			else if (zt == ZoomType.FitHeight)
			{
				prc = dst.Height * 100.0f / src.Height;
				Rectangle r = new Rectangle(0, 0, (int)((double)(src.Width * prc) / 100.0), (int)dst.Height);
				if (r.Width > dst.Width) r.Height -= 20;
				prc = r.Width * 100 / src.Width;
				prcY = r.Height * 100 / src.Height;
				return r;
			}
			else if (zt == ZoomType.Fit)
			{
				Rectangle r1 = FitRect(src, dst, ZoomType.FitWidth, out prc, out prcY);
				if (r1.Height <= dst.Height) return r1;
				r1 = FitRect(src, dst, ZoomType.FitHeight, out prc, out prcY);
				if (r1.Width <= dst.Width) return r1;
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Оставляет в документе только страницы из указанного диапазона. Если документ защищён паролем пользователя - возвращает false
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="range"></param>
		/// <param name="passwordProtected"></param>
		/// <returns></returns>
		public static bool ProcessPageRange(string filePath, string range, out bool passwordProtected)
		{
			passwordProtected = false;

			try
			{
				if (String.IsNullOrEmpty(range)) 
				{
					return true;
				}

				if (range.Trim() == "")
				{
					return true;
				}
				
				using (PdfDocument doc = new PdfDocument(filePath))
				{
					#region Проверка если файл зашифрован паролем на пользователя

					if (doc.IsEncrypted)
					{
						// если документ зашифрован и есть пароль пользователя - не печатем
						// если документ зашифрован но нет пароля на пользователя - ок
						if ((doc.EncryptionSystem != null) && doc.EncryptionSystem.ContainsUserPassword)
						{
							passwordProtected = true;
							return false;
						}
					}

					#endregion

					List<int> pages = ParsePageRange(range, doc.Pages.Count);

					if (pages.Count == 0) return true;

					for (int i = doc.Pages.Count - 1; i >= 0; i--)
					{
						int pageCode = i + 1;

						if (!pages.Contains(pageCode))
						{
							doc.Pages.RemoveAt(i);
						}
					}
					
					doc.SaveChanges();

					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static List<int> ParsePageRange(string range, int pageCount)
		{
			List<int> list = new List<int>();

			try
			{
				if (String.IsNullOrEmpty(range))
				{
					return list;
				}

				range = range.Trim();

				if (range == "")
				{
					return list;
				}
				
				var strList = range.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (var str in strList)
				{
					try
					{
						int dashPos = str.IndexOf('-');

						if (dashPos > 0)
						{
							string str_from = str.Substring(0, dashPos).Trim();
							string str_to = str.Substring(dashPos + 1).Trim();

							int page_from = 0, page_to = 0;

							if (Int32.TryParse(str_from, out page_from))
							{
								if (str_to == "$") page_to = pageCount;
								else
								{
									if (!Int32.TryParse(str_to, out page_to))
									{
										continue;
									}
								}

								for (int i = page_from; i <= page_to; i++)
								{
									if (!list.Contains(i)) list.Add(i);
								}
							}
						}
						else
						{
							if (str.Trim() == "$")
							{
								if (!list.Contains(pageCount)) list.Add(pageCount);
							}
							else
							{
								int page = 0;

								if (Int32.TryParse(str.Trim(), out page))
								{
									if (!list.Contains(page)) list.Add(page);
								}
							}
						}
					}
					catch
					{
					}
				}

				list.Sort();

				return list;
			}
			catch
			{
				return list;
			}
		}

		private static string SafeArg(string value)
		{
			if (value == null) return "";
			return value.Replace("\"", "");
		}

		public static bool PrintDocument(string filePath, string printerName, PrintEngine engine, PaperOrientation orientation, int scale, PrintMode mode, bool preview, int copies, int paperSourceKind, string paperSourceName, EventHandler<QueryPageEventArgs> queryPageHandler, bool grayscale, string jobName, string pageRange, out string outError)
		{
            InitLicense();

            string error = "";
            outError = "";
            bool bresult = false;

            if (pageRange == null) pageRange = "";
            pageRange = pageRange.Trim();


            if ((engine == PrintEngine.AdvancedPrinting) && EnableChildProcessAdvPrinting)
			{
				string childPath = Path.Combine(Shell.Folders.GetCurrentProcessFolder(), "PrintServer.Core.App.exe");

				if (Shell.FileName.SafeFileExists(childPath))
				{
					try
					{
						using (Process proc = new Process())
						{
							string cmdLine = "/filepath=\"" + SafeArg(filePath) + "\" /printer=\"" + SafeArg(printerName) + "\" /engine=" + Convert.ToInt32(engine).ToString() + " /orientation=" + Convert.ToInt32(orientation).ToString() + " /scale=" + scale.ToString() + " /mode=" + Convert.ToInt32(mode).ToString() + " /preview=" + preview.ToString() + " /copies=" + copies.ToString() + " /papersourcekind=" + paperSourceKind.ToString() + " /papersourcename=\"" + SafeArg(paperSourceName) + "\" /grayscale=" + grayscale.ToString() + " /jobname=\"" + SafeArg(jobName) + "\"";

							if (!String.IsNullOrEmpty(pageRange))
							{
								cmdLine += " /pagerange=\"" + SafeArg(pageRange) + "\"";
							}

							proc.StartInfo = new ProcessStartInfo(childPath, cmdLine);
							proc.StartInfo.CreateNoWindow = true;
							if (!proc.Start())
							{
								throw new Exception();
							}

							int pid = proc.Id;
							string errPath = Path.Combine(Path.GetTempPath(), string.Format("advpr_{0}.err", pid));

							try
							{
								int curTimeout = timeout * 10;

								while (!proc.HasExited)
								{
									Thread.Sleep(100);

									if (timeout > 0)
									{
										if (curTimeout <= 0)
										{
											error = outError = "Timeout";

											try
											{
												proc.Kill();
											}
											catch
											{
											}

											return false;
										}

										curTimeout--;
									}
								}

								if (proc.ExitCode > 0)
								{
									try
									{
										if (Shell.FileName.SafeFileExists(errPath))
										{
											error = outError = File.ReadAllText(errPath);
										}
									}
									catch
									{
									}

									return false;
								}

								return true;
							}
							catch
							{
								try
								{
									proc.Kill();
								}
								catch
								{
								}

								try
								{
									if (Shell.FileName.SafeFileExists(errPath))
									{
										error = outError = File.ReadAllText(errPath);
									}
								}
								catch
								{
								}

								return false;
							}
							finally
							{
								Shell.FileName.SafeDeleteFile(errPath);
							}
						}
					}
					catch
					{
						error = outError = "Error starting the printing process";
						return false;
					}
				}
			}

			//
			try
			{
				string path = Path.GetTempPath();
				path = Path.Combine(path, Path.GetFileName(filePath)); // make new file name
				string docuName = Path.GetFileName(filePath);

				if (!string.IsNullOrEmpty(jobName))
				{
					docuName = jobName;
				}

				path = Shell.FileName.GetUniquePath(path);

				File.Copy(filePath, path, true);

				try
				{
                    #region Обработать страницы документа, если задано

                    bool passwordProtected = false;

					if (!ProcessPageRange(path, pageRange, out passwordProtected))
					{
						if (passwordProtected)
						{
                            error = outError = "The document is password protected.";
                        }
						else
						{
							error = outError = "Failed to open document.";
						}

						return false;
					}

                    #endregion

                    // printer paper soure search
                    System.Drawing.Printing.PaperSource ps = null;

					try
					{
						System.Drawing.Printing.PrinterSettings printSettings = new System.Drawing.Printing.PrinterSettings();
						printSettings.PrinterName = printerName;

						if ((paperSourceKind >= 0) && !string.IsNullOrEmpty(paperSourceName))
						{
							foreach (System.Drawing.Printing.PaperSource ps1 in printSettings.PaperSources)
							{
								if ((ps1.RawKind == paperSourceKind) && StringComparer.InvariantCultureIgnoreCase.Compare(ps1.SourceName, paperSourceName) == 0) ps = ps1;
							}
						}
					}
					catch
					{
						ps = null;
					}


					if (engine == PrintEngine.AdvancedPrinting)
					{
						#region Advanced printing engine

						using (PdfPrintForm pd = new PdfPrintForm())
						{
							DevExpress.Pdf.PdfPrintPageOrientation orientation1 = DevExpress.Pdf.PdfPrintPageOrientation.Auto;
							DevExpress.Pdf.PdfPrintScaleMode mode1 = DevExpress.Pdf.PdfPrintScaleMode.Fit;

							switch (orientation)
							{
								case PaperOrientation.auto:
									break;
								case PaperOrientation.portrait:
									orientation1 = DevExpress.Pdf.PdfPrintPageOrientation.Portrait;
									break;
								case PaperOrientation.landscape:
									orientation1 = DevExpress.Pdf.PdfPrintPageOrientation.Landscape;
									break;
							}

							switch (mode)
							{
								case PrintMode.fit:
									break;
								case PrintMode.actual:
									mode1 = DevExpress.Pdf.PdfPrintScaleMode.ActualSize;
									break;
								case PrintMode.scale:
									mode1 = DevExpress.Pdf.PdfPrintScaleMode.CustomScale;
									break;
							}

							bool passwordProtected1 = false;

							try
							{
								using (PdfDocument pdf = new PdfDocument(path))
								{
									#region Проверка если файл зашифрован

									if (pdf.IsEncrypted)
									{
										// если документ зашифрован и есть пароль пользователя - не печатем
										// если документ зашифрован но нет пароля на пользователя - ок
										if ((pdf.EncryptionSystem != null) && pdf.EncryptionSystem.ContainsUserPassword)
										{
											passwordProtected1 = true;

											throw new Exception();
										}

										// если есть пароль владельца - документ не изменяем
										if ((pdf.EncryptionSystem != null) && pdf.EncryptionSystem.ContainsOwnerPassword)
										{
											throw new Exception();
										}
									}

									#endregion

									// assign doc name
									if (pdf.DocumentInformation != null)
									{
										pdf.DocumentInformation.Title = docuName;
										pdf.SaveChanges();
									}
								}
							}
							catch (Exception)
							{
							}

							if (passwordProtected1)
							{
								bresult = false;
								error = outError = "The document is password protected.";
							}
							else if (pd.LoadDocument(path, false))
							{
								if (pd.PrintDocument(printerName, preview, copies, orientation1, mode1, scale, ps, queryPageHandler, grayscale, docuName))
								{
									// нормальната работа, документ передали на печать (или отменено пользователем)
									// не обязательно фактически все произойдет (например принтер выключить после этой функции)
									bresult = true;
								}
								else
								{
									bresult = false;

									if (string.IsNullOrEmpty(pd.LastError))
									{
										error = outError = "";
									}
									else
									{
										error = outError = "Failed to print document. " + pd.LastError;
									}
								}
							}
							else
							{
								error = outError = "Failed to open document. " + pd.LastError;
								bresult = false;
							}

							pd.Cleanup();
						}

						#endregion
					}
					else if (engine == PrintEngine.DirectPrinting)
					{
						#region Direct printing engine

						try
						{
							PrinterSettings pSettings = new PrinterSettings();

							pSettings.PrinterName = printerName;

							try
							{
								if (ps != null) pSettings.DefaultPageSettings.PaperSource = ps;
							}
							catch
							{
							}

							if ((copies > 0) && (copies < 250))
							{
								pSettings.Copies = (short)copies;
							}

							using (MyPDFPrintDocument doc = new MyPDFPrintDocument())
							{
								switch (mode)
								{
									case PrintMode.actual:
										doc.PrintScaleMode = Vintasoft.Imaging.Print.PrintScaleMode.Zoom;                                        
                                        break;
									case PrintMode.fit:
										doc.PrintScaleMode = Vintasoft.Imaging.Print.PrintScaleMode.BestFit;                                        
                                        break;
									case PrintMode.scale:
                                        doc.PrintScaleMode = Vintasoft.Imaging.Print.PrintScaleMode.Zoom;
                                        doc.Scale = scale;
										break;
									default:
										doc.PrintScaleMode = Vintasoft.Imaging.Print.PrintScaleMode.BestFit;                                        
                                        break;
								}

								doc.DocumentName = docuName;
								doc.Center = true;
								doc.AntiAliasing = true;

                                doc.PrintController = new StandardPrintController();

								// задать параметры печати
								doc.PrinterSettings = pSettings;

								// правильно задать размер страницы (чтобы не было обрезанной картинки)
								doc.DefaultPageSettings = new PageSettings(pSettings);

                                if (grayscale)
                                {
                                    try
                                    {
                                        doc.DefaultPageSettings.Color = false;
                                    }
                                    catch
                                    {
                                    }
                                }

								if (ps != null)
								{
									doc.DefaultPageSettings.PaperSource = ps;
								}

                                // margins

                                int left = (int)doc.DefaultPageSettings.HardMarginX;
                                int right = (int)doc.DefaultPageSettings.HardMarginY;

                                doc.DefaultPageSettings.Margins = new Margins(left, left, right, right);


								doc.OriginAtMargins = false;

								if (orientation == PaperOrientation.landscape)
								{
									doc.DefaultPageSettings.Landscape = true;
								}
								else
								{
									doc.DefaultPageSettings.Landscape = false;
								}

								ImageCollection images = new ImageCollection();

								images.Add(path);


								try
								{
									int currentIndex = 0;
									int pageNumber = 0;

                                    doc.QueryPageSettings += (object x, QueryPageSettingsEventArgs y) =>
                                    {
                                        try
                                        {
                                            pageNumber++;
                                            QueryPageEventArgs args = new QueryPageEventArgs()
                                            {
                                                PageSettings = y.PageSettings,
                                                SkipAutoOrientation = false,
                                                PageNumber = pageNumber
                                            };

                                            if (queryPageHandler != null)
                                            {
                                                queryPageHandler(null, args);
                                            }
                                            if (!args.SkipAutoOrientation)
                                            {
                                                if (orientation == PaperOrientation.auto)
                                                {
                                                    y.PageSettings.Landscape = images[currentIndex].Width > images[currentIndex].Height;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            
                                        }
                                    };

									doc.PrintImage += (object s, Vintasoft.Imaging.Print.PrintImageEventArgs e) =>
									{
										try
										{
											e.Image = images[currentIndex++];
											e.HasMoreImages = false;

											if (currentIndex < images.Count)
											{
												e.HasMoreImages = true;
											}
										}
										catch
										{
											e.HasMoreImages = false;
										}
									};

									doc.Print();
								}
								finally
								{
									try
									{
										images.ClearAndDisposeItems();
									}
									catch
									{
									}

									try
									{
										images.Dispose();
									}
									catch
									{
									}
								}

								bresult = true;
							}
						}
						catch (Exception ex)
						{
							error = ex.Message;
							bresult = false;
						}

						#endregion
					}
					else
					{
						#region Standard printing engine with thread

						Thread t = new Thread(new ThreadStart(delegate
						{
							try
							{
								using (PdfDocument pdf = new PdfDocument(path, true))
								{
									using (PrintDocument printDocument = new PrintDocument())
									{
										printDocument.PrintController = new StandardPrintController();

										PrinterSettings printSettings = new PrinterSettings();
										printSettings.PrinterName = printerName;
										// the sheet's orientation is taken from the document's own default page settings
										printDocument.PrinterSettings = printSettings;

										try
										{
											if (ps != null) printSettings.DefaultPageSettings.PaperSource = ps;
										}
										catch
										{
										}

										if (orientation == PaperOrientation.portrait)
										{
											printDocument.DefaultPageSettings.Landscape = false;
										}

										if (orientation == PaperOrientation.landscape)
										{
											printDocument.DefaultPageSettings.Landscape = true;
										}

                                        if (grayscale)
                                        {
                                            try
                                            {
                                                printSettings.DefaultPageSettings.Color = false;
                                            }
                                            catch
                                            {
                                            }

                                        }

                                        Size maxRes = maxResolutionDPI;

                                        // margins
                                        int left = (int)printDocument.DefaultPageSettings.HardMarginX;
                                        int top = (int)printDocument.DefaultPageSettings.HardMarginY;

										printDocument.DefaultPageSettings.Margins = new Margins(left, left, top, top);

										// event handlers
										printDocument.OriginAtMargins = false;

										int crt = 1;
										int cnt = pdf.Pages.Count;

										printDocument.DocumentName = docuName;

										int resX = printDocument.DefaultPageSettings.PrinterResolution.X;
										int resY = printDocument.DefaultPageSettings.PrinterResolution.Y;

										int pageNumber = 0;

										printDocument.QueryPageSettings += (object se, QueryPageSettingsEventArgs ea) =>
										{
                                            try
                                            {
                                                pageNumber++;

                                                if (queryPageHandler != null)
                                                {
                                                    QueryPageEventArgs args = new QueryPageEventArgs() { PageSettings = ea.PageSettings, SkipAutoOrientation = false, PageNumber = pageNumber };

                                                    queryPageHandler(null, args);
                                                }
                                            }
                                            catch
                                            {
                                                
                                            }
			
										};

                                        printDocument.PrintPage += (object sender, PrintPageEventArgs e) =>
										{
											PdfRenderingSettings settings = new PdfRenderingSettings();
											e.Graphics.PageUnit = GraphicsUnit.Pixel;

											int fX = resX;
											int fY = resY;

                                            
											if (!(fX > 0))
											{
												fX = (int)e.Graphics.DpiX;
											}
											if (!(fY > 0))
											{
												fY = (int)e.Graphics.DpiY;
											}

											PrintMode actual_mode = mode;
											int actual_scale = scale;
											PdfPage page = pdf.Pages[crt - 1];

											if (mode == PrintMode.shrink) // автоматический выбор если страница печатается в область печати
											{
												if (((page.Size.Width * page.UserUnit * 100f) > e.PageSettings.PrintableArea.Width) || ((page.Size.Height * page.UserUnit * 100f) > e.PageSettings.PrintableArea.Height))
												{
													// страница не по размеру бумаги ---
													// печатаем в масштабе
													actual_mode = PrintMode.scale;

													double zx = e.PageSettings.PrintableArea.Width / (page.Size.Width * page.UserUnit * 100f);
													double zy = e.PageSettings.PrintableArea.Height / (page.Size.Height * page.UserUnit * 100f);

													actual_scale = (int)(100f * Math.Min(zx, zy));
												}
												else
												{
													// страница печатается по размеру бумаги, маштабирования не требуется
													actual_mode = PrintMode.actual;
												}
											}

											int scaleInt = 100;

											if (actual_mode == PrintMode.scale)
											{
												scaleInt = actual_scale;
											}

											#region Формирование и отправка изображения на печать


											if (maxRes.Width > 0)
											{
												if (maxRes.Width < fX)
												{
													fX = maxResolutionDPI.Width;
												}
											}

											if (maxRes.Height > 0)
											{
												if (maxRes.Height < fY)
												{
													fY = maxResolutionDPI.Height;
												}
											}

											settings.Resolution = new Vintasoft.Imaging.Resolution(fX, fY);
											settings.Zoom = scaleInt / ((float)100);

											#region use mem
											using (VintasoftImage image = page.Render(settings, null, null))
											{
												float x = e.PageSettings.HardMarginX;
												float y = e.PageSettings.HardMarginY;

												int x1 = (int)(e.PageSettings.HardMarginX * e.Graphics.DpiX / 100.0f);
												int y1 = (int)(e.PageSettings.HardMarginY * e.Graphics.DpiY / 100.0f);

												int w = (int)(e.PageSettings.Bounds.Width * e.Graphics.DpiX / 100.0f - 2 * x * e.Graphics.DpiX / 100.0f);
												int h = (int)(e.PageSettings.Bounds.Height * e.Graphics.DpiY / 100.0f - 2 * y * e.Graphics.DpiY / 100.0f);

												e.Graphics.PageUnit = GraphicsUnit.Pixel;

												if(orientation == PaperOrientation.auto)
												{
													bool isPageHorizontal = (w < h);
													bool isImageHorizontal = (image.Width < image.Height);

                                                    if (isPageHorizontal != isImageHorizontal)
													{
														// rotate
														image.Rotate(isPageHorizontal ? printSettings.LandscapeAngle : -printSettings.LandscapeAngle);
													}
												}

												float zoomX = e.Graphics.DpiX / fX;
												float zoomY = e.Graphics.DpiY / fY;

												if((actual_mode == PrintMode.actual) || (actual_mode == PrintMode.scale))
												{
													#region zoom

													//present the rect area of the image which need print
													RectangleF imgLogSize = new RectangleF(0, 0, image.Width, image.Height);

													//convert the image size into logical unit with the resolution of the printer graphics
													RectangleF imgPhySize = new RectangleF(0, 0, image.Width * zoomX, image.Height * zoomY);

													//convert the size into a rect which fit zooming
													Rectangle newPhySize = BestFitRect(imgLogSize, imgPhySize);

													//calculate the rect area to show the image to the center of the screen
													newPhySize = new Rectangle((int)((imgPhySize.Width - newPhySize.Width) / 2), (int)((imgPhySize.Height - newPhySize.Height) / 2), newPhySize.Width, newPhySize.Height);

													if (actual_mode == PrintMode.scale)
													{
														// смещение центров области и изображения
														imgPhySize.Offset((e.MarginBounds.Width * e.Graphics.DpiX / 100.0f - imgLogSize.Width) / 2.0f, (e.MarginBounds.Height * e.Graphics.DpiY / 100.0f - imgLogSize.Height) / 2.0f);
													}

													//draw image to the graphics
													image.Draw(e.Graphics, imgPhySize);
													#endregion
												}
												else if (actual_mode == PrintMode.fit)
												{
													#region zoom

													// под размер принтера

													//present the rect area of the image which need print
													RectangleF imgLogSize = new RectangleF(0, 0, image.Width * zoomX, image.Height * zoomY);

													RectangleF imgPhySize = new RectangleF(0, 0, w, h);
													//convert the size into a rect which fit zooming
													Rectangle newPhySize = BestFitRect(imgLogSize, imgPhySize);
													//calculate the rect area to show the image to the center of the screen
													newPhySize = new Rectangle((int)((imgPhySize.Width - newPhySize.Width) / 2), (int)((imgPhySize.Height - newPhySize.Height) / 2), newPhySize.Width, newPhySize.Height);

													//draw image to the graphics
													image.Draw(e.Graphics, newPhySize);
													#endregion
												}
											}
											#endregion

											#endregion

											crt++;
											e.HasMorePages = crt <= cnt;
										};

										if ((copies > 0) && (copies < 250))
										{
											printSettings.Copies = (short)copies;
										}

										printDocument.Print();

										bresult = true;
									}
								}
							}
							catch (Exception ex)
							{
								error = ex.Message;
								bresult = false;
							}
						}));

						t.SetApartmentState(ApartmentState.STA);
						t.Start();
						Thread.Sleep(100);

						int curTimeout = timeout * 10;

						while (t.IsAlive)
						{
							Thread.Sleep(100);

							if (timeout > 0)
							{
								if (curTimeout <= 0)
								{
									bresult = false;
									error = "Timeout";

									try
									{
										t.Abort();
									}
									catch
									{
									}

									break;
								}

								curTimeout--;
							}
						}

						#endregion
					}

					outError = error;

					return bresult;
				}
				finally
				{
					Shell.FileName.SafeDeleteFile(path);
				}
			}
			catch (Exception ex)
			{
				outError = "Unknown error: " + Utils.GetExceptionMessage(ex);
				StackTrace trace = new StackTrace(ex, true);
				outError += "\r\n" + trace.ToString();
			}

			return false;
		}

		public static string GetDefaultPrinterName()
		{
			try
			{
				const int size = 256;
				int sz = size;
				StringBuilder def = new StringBuilder(sz);

				if (GetDefaultPrinter(def, ref sz) != 0)
				{
					return def.ToString().Substring(0, sz - 1);
				}
				else
				{
					return "";
				}
			}
			catch
			{
				return "";
			}
		}

		public static void StopChildProcesses()
		{
			try
			{
				ProcessHelper.KillProcess("PrintServer.Core.App");
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Документ печати PDF с дополнительным масштабированием изображения относительно центра области печати
	/// </summary>
	public class MyPDFPrintDocument : PdfPrintDocument
	{
		public int Scale = 0;

		protected override void DrawImage(VintasoftImage image, Graphics graphics, System.Drawing.RectangleF sourceRect, System.Drawing.RectangleF destRect, float printerResolutionX, float printerResolutionY)
		{
			System.Drawing.RectangleF exDestRect = destRect;

			int scale = Scale;

			if (Scale > 0)
			{
				exDestRect.Width *= Scale / ((float)100);
				exDestRect.Height *= Scale / ((float)100);
				exDestRect.X += ((destRect.Width - exDestRect.Width)) / 2.0f;
				exDestRect.Y += ((destRect.Height - exDestRect.Height)) / 2.0f;
			}

			base.DrawImage(image, graphics, sourceRect, exDestRect, printerResolutionX, printerResolutionY);
		}
	}

#if REPEAT // repeat of QueryPageEventArgs in QueryPageEventArgs.cs, which is built
	public class QueryPageEventArgs : EventArgs
	{
		public PageSettings PageSettings { get; internal set; }
		public int PageNumber { get; internal set; } // с нумерации 1 !!!
		public bool SkipAutoOrientation { get; set; } = false;
	}
#endif
}
