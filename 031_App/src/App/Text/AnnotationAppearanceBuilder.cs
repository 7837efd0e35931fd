/*
 * Builds and reads the default-appearance strings and the appearance form XObjects used for
 * annotation text, always against the one PdfDocument given to the constructor.
 * BuildDefaultAppearance turns a font, a size and an RGB color into a content string.
 * MeasureTextFont parses such a string back into font, size and color. AdjustFontSize writes the
 * string into a graphics writer and replaces any zero font size with a size fitted to a rectangle.
 * Before either of these replays a string, AddMissingFonts registers the fonts the string names
 * but the resources lack. GetAppearanceGraphics finds or creates the form for an appearance state
 * and returns graphics that draw into it. Resource lookups go through the interactive form's
 * default resources, which GetInteractiveForm and GetFormResources create on first use.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace App.Text
{
    internal class AnnotationAppearanceBuilder
    {
        /// <summary>
        /// Stored and returned only through GetStateIndex and SetStateIndex; nothing in this class
        /// reads it.
        /// </summary>
        private int stateIndex;
        private PdfDocument document;

        internal int GetStateIndex()
        {
            return stateIndex;
        }

        internal void SetStateIndex(int value)
        {
            stateIndex = value;
        }

        /// <summary>
        /// Every font lookup, font copy and new resource below is made against this document, so an
        /// instance serves only that document.
        /// </summary>
        internal AnnotationAppearanceBuilder(PdfDocument document)
        {
            this.document = document;
        }

        internal PdfDocument GetDocument()
        {
            return document;
        }

        /// <summary>
        /// Parses the default appearance against the graphics resources, adds the fonts it names
        /// that are missing, and writes its operators into the graphics so the graphics state picks
        /// up the font and color. A text element with font size zero means automatic sizing. That
        /// zero is replaced by the size graphics.FitFontSize finds for the text in the rectangle,
        /// with minFontSize and maxFontSize passed as limits.
        /// </summary>
        internal void AdjustFontSize(PdfGraphics graphics, string defaultAppearance, string defaultFontName, RectangleF rect, string text, float minFontSize, float maxFontSize, bool multiline)
        {
            ContentStreamWriter writer = graphics.GetContentWriter();
            ContentStreamBuffer content = ContentStreamParser.Parse(defaultAppearance, graphics.Resources);
            // Fonts must be registered before WriteElements. Otherwise the resource names cannot
            // be resolved and the graphics state ends up with no text font.
            AddMissingFonts(graphics.Resources, content, defaultFontName);
            writer.WriteElements(content.GetElements());
            // With no resolvable text font nothing can be measured, so zero sizes stay as they
            // were written.
            if (writer.GetGraphicsState().GetTextFont() != null)
            {
                PdfFont font;
                float fontSize;
                foreach (ContentElement element in content.GetElements())
                {
                    if (element is TextElement && ((TextElement)element).GetFontSize() == 0f)
                    {
                        font = writer.GetGraphicsState().GetTextFont();
                        // Absolute width and height are used, so a rectangle stored with a
                        // negative side still gives a positive area to fit into.
                        fontSize = graphics.FitFontSize(text, font, Math.Abs(rect.Width), Math.Abs(rect.Height), 0f, multiline, multiline, minFontSize, maxFontSize);
                        // Both the live graphics state and the parsed element get the fitted size,
                        // so text drawn next uses it and the element no longer holds zero.
                        writer.GetGraphicsState().TextFontSize = fontSize;
                        ((TextElement)element).SetFontSize(fontSize);
                    }
                }
            }
        }

        /// <summary>
        /// For each text element whose font resource name has no font in the resources, looks for a
        /// document font with that name. If none is found and a default font name is given, that
        /// font is used instead. The font is stored under the element's original resource name, so
        /// the content keeps referring to the same name. A name that matches nothing, with no
        /// usable default, is left unresolved without an error.
        /// </summary>
        private void AddMissingFonts(PdfResources resources, ContentStreamBuffer content, string defaultFontName)
        {
            string fontName;
            PdfFont font;
            foreach (ContentElement element in content.GetElements())
            {
                if (element is TextElement)
                {
                    fontName = ((TextElement)element).GetFontResourceName();
                    if (resources.GetFont(fontName) == null)
                    {
                        font = GetDocument().FontManager.FindFontByName(fontName);
                        if (font == null && defaultFontName != null)
                        {
                            font = GetDocument().FontManager.FindFontByName(defaultFontName);
                            if (font != null)
                            {
                                // The substitution is recorded as a processing error on the
                                // document rather than thrown, so processing continues with the
                                // default font.
                                GetDocument().AddProcessingError(StringTable.ReadSegment_127330_34(), new Exception(string.Format(StringTable.ReadSegment_76952_108(), fontName, font.FontName)));
                            }
                        }
                        if (font != null)
                        {
                            resources.SetFont(fontName, font);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns graphics for drawing one appearance state of an annotation, creating the
        /// appearances container and the state's form when absent. The form's bounding box is the
        /// annotation rectangle moved to the origin. A widget with appearance characteristics and a
        /// nonzero field rotation also gets a rotation matrix. A new form starts from the default
        /// resources. An existing form instead has its box and matrix reset and default-resource
        /// fonts copied in.
        /// </summary>
        internal PdfGraphics GetAppearanceGraphics(PdfAnnotation annotation, PdfAnnotationAppearanceStateType stateType, string stateName, bool beginMarkedContent)
        {
            if (annotation.Appearances == null)
            {
                annotation.Appearances = new PdfAnnotationAppearances(GetDocument());
            }
            RectangleF boundingBox = new RectangleF(0f, 0f, annotation.Rectangle.Width, annotation.Rectangle.Height);
            // Stays null unless a widget rotation applies, so unrotated forms are given a null
            // matrix.
            float[] matrix = null;
            PdfAnnotationAppearanceCharacteristics characteristics;
            int rotate;
            AffineMatrix rotationMatrix;
            PdfFormXObjectResource form;
            PdfDocumentInteractiveForm interactiveForm;
            PdfResources formResources;
            PdfGraphics graphics;
            ContentStreamBuffer content;
            if (annotation is PdfWidgetAnnotation)
            {
                characteristics = ((PdfWidgetAnnotation)annotation).AppearanceCharacteristics;
                if (characteristics != null)
                {
                    rotate = ((PdfWidgetAnnotation)annotation).Field.GetAnnotationRotate();
                    if (rotate != 0)
                    {
                        rotationMatrix = new AffineMatrix();
                        rotationMatrix.Rotate(rotate);
                        int rotateAngle = rotate;
                        // Each quarter-turn angle adds a translation by the box width, the box
                        // height or both; angles other than 90, 180 and 270 get no translation.
                        switch (rotateAngle)
                        {
                            case 90:
                                rotationMatrix.Translate(boundingBox.Width, 0);
                                break;
                            case 180:
                                rotationMatrix.Translate(boundingBox.Width, boundingBox.Height);
                                break;
                            case 270:
                                rotationMatrix.Translate(0, boundingBox.Height);
                                break;
                        }
                        matrix = GraphicsUtils.GetMatrixElements(rotationMatrix);
                        // A quarter turn swaps the sides: a 100 by 20 widget gets a 20 by 100 box,
                        // so content laid out in the box fills the rotated rectangle.
                        if (rotate == 90 || rotate == 270)
                        {
                            boundingBox = new RectangleF(0, 0, boundingBox.Height, boundingBox.Width);
                        }
                    }
                }
            }
            form = annotation.Appearances.GetForm(stateType, stateName, false);
            if (form == null)
            {
                form = new PdfFormXObjectResource(GetDocument(), boundingBox);
                form.Matrix = matrix;
                annotation.Appearances.SetForm(form, stateType, stateName);
                interactiveForm = GetInteractiveForm();
                // Starting from the default resources lets resource names written by
                // BuildDefaultAppearance, which registers fonts there, resolve inside the new
                // form.
                if (interactiveForm.GetDefaultResources() != null)
                {
                    form.Resources = new PdfResources(GetDocument(), interactiveForm.GetDefaultResources().GetDictionary().CreateCopy(GetDocument()));
                }
                else
                {
                    form.Resources = new PdfResources(GetDocument());
                }
            }
            else
            {
                form.BoundingBox = boundingBox;
                form.Matrix = matrix;
                // GetFormResources creates empty default resources when none exist, so
                // formResources is not null here.
                formResources = GetFormResources();
                if (formResources.Fonts != null)
                {
                    if (form.Resources == null)
                    {
                        form.Resources = new PdfResources(form.Document);
                    }
                    if (form.Resources.Fonts == null)
                    {
                        form.Resources.Fonts = new PdfFontDictionary(GetDocument());
                    }
                    foreach (string fontName in formResources.Fonts.Keys)
                    {
                        // Only entries that differ are written, so matching fonts stay untouched
                        // and fonts present only in the form are kept.
                        if (form.Resources.Fonts[fontName] != formResources.Fonts[fontName])
                        {
                            form.Resources.Fonts[fontName] = formResources.Fonts[fontName];
                        }
                    }
                }
            }
            if (beginMarkedContent)
            {
                graphics = PdfGraphics.FromForm(form, false);
                // Clearing discards the state's previous drawing. The save and reset then give the
                // new content a default graphics state inside the variable-text marked-content
                // section.
                graphics.GetContentWriter().ClearContent();
                graphics.GetContentWriter().BeginMarkedContent(PdfInteractiveFormField.VariableTextTag);
                graphics.GetContentWriter().SaveGraphicsState();
                graphics.GetContentWriter().ResetGraphicsState();
            }
            else
            {
                // Without marked content, the existing stream is parsed and written back, so new
                // drawing is appended after the old content.
                content = ContentStreamParser.Parse(form);
                graphics = PdfGraphics.FromForm(form, false);
                graphics.GetContentWriter().WriteElements(content.GetElements());
            }
            // Leaves one more saved graphics state open on the returned graphics for the caller's
            // drawing.
            graphics.GetContentWriter().SaveGraphicsState();
            return graphics;
        }

        /// <summary>
        /// Returns null for a null font. A font from another document is first copied into this
        /// one. The font is then registered in the interactive form's default resources to get its
        /// resource name. A state reset, the font selection and the RGB color are then written as
        /// content operators and joined with spaces. MeasureTextFont and AdjustFontSize later parse
        /// this string against those same resources.
        /// </summary>
        internal string BuildDefaultAppearance(PdfFont font, float fontSize, Color color)
        {
            if (font == null)
            {
                return null;
            }
            if (font.Document != GetDocument())
            {
                font = GetDocument().FontManager.CreateFontCopy(font);
            }
            ContentStreamBuffer content = new ContentStreamBuffer();
            PdfResources resources = GetFormResources();
            using (ContentStreamWriter writer = ContentStreamWriter.Create(GetDocument(), content, resources, true))
            {
                writer.ResetGraphicsState();
                string fontResourceName = resources.GetFontResourceName(font);
                writer.SetFont(fontResourceName, fontSize);
                writer.SetRgbColor(color, false);
            }
            return content.ToContentString(' ');
        }

        /// <summary>
        /// Reads font, size and color from a default appearance string by replaying it into a
        /// scratch buffer over the default resources. Missing fonts are added to those resources
        /// first and stay there. When an element has size zero and text is given, the size is
        /// measured to fit the text and autoFontSize is set. Any exception is swallowed, leaving
        /// the outputs assigned so far. With a null appearance or annotation, the outputs stay
        /// null, 0, false and Color.Empty.
        /// </summary>
        internal void MeasureTextFont(PdfAnnotation annotation, string defaultAppearance, string defaultFontName, string text, out PdfFont font, out float fontSize, out bool autoFontSize, out Color textColor)
        {
            font = null;
            fontSize = 0f;
            autoFontSize = false;
            textColor = Color.Empty;
            try
            {
                if (defaultAppearance != null && annotation != null)
                {
                    PdfResources resources = GetFormResources();
                    ContentStreamBuffer content = ContentStreamParser.Parse(defaultAppearance, resources);
                    AddMissingFonts(resources, content, defaultFontName);
                    using (PdfGraphics graphics = PdfGraphics.CreateForBuffer(new ContentStreamBuffer(), resources, GetDocument(), true))
                    {
                        ContentStreamWriter writer = graphics.GetContentWriter();
                        graphics.GetContentWriter().WriteElements(content.GetElements());
                        font = writer.GetGraphicsState().GetTextFont();
                        textColor = writer.GetGraphicsState().NonStrokingRgbColor;
                        fontSize = writer.GetGraphicsState().TextFontSize;
                        if (font != null && text != null && text.Length > 0)
                        {
                            RectangleF rect;
                            float width, height;
                            foreach (ContentElement element in content.GetElements())
                            {
                                if (element is TextElement && ((TextElement)element).GetFontSize() == 0f)
                                {
                                    rect = annotation.Rectangle;
                                    if (annotation is PdfWidgetAnnotation)
                                    {
                                        // Widgets are measured in the field's text content
                                        // rectangle rather than in the whole annotation rectangle.
                                        rect = ((PdfWidgetAnnotation)annotation).Field.GetTextContentRect();
                                    }
                                    width = rect.Width;
                                    height = rect.Height;
                                    // On a page rotated 90 or 270 the sides swap: a 200 by 50
                                    // rectangle is measured as an area 50 wide and 200 high.
                                    if (annotation.Page != null && (annotation.Page.Rotate == 90 || annotation.Page.Rotate == 270))
                                    {
                                        width = rect.Height;
                                        height = rect.Width;
                                    }
                                    fontSize = graphics.MeasureFontSize(text, font, Math.Abs(width), Math.Abs(height));
                                    autoFontSize = true;
                                }
                            }
                        }
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Creates and attaches an empty interactive form on first use, so callers here never get
        /// null.
        /// </summary>
        private PdfDocumentInteractiveForm GetInteractiveForm()
        {
            if (GetDocument().InteractiveForm == null)
            {
                GetDocument().InteractiveForm = new PdfDocumentInteractiveForm(GetDocument());
            }
            return GetDocument().InteractiveForm;
        }

        /// <summary>
        /// Also makes sure default resources exist, so fonts registered through them persist in the
        /// document's form defaults.
        /// </summary>
        private PdfResources GetFormResources()
        {
            PdfDocumentInteractiveForm pdfDocumentInteractiveForm = GetInteractiveForm();
            if (pdfDocumentInteractiveForm.GetDefaultResources() == null)
            {
                pdfDocumentInteractiveForm.SetDefaultResources(new PdfResources(GetDocument()));
            }
            return pdfDocumentInteractiveForm.GetDefaultResources();
        }
    }
}
