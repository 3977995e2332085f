using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Writes the visiting card as a Word document: a table of one row holding the QR code of the
    /// contact and the user's picture.
    /// </summary>
    internal static class VisitcardsHelper
    {
        /// <summary>
        /// Each picture is placed 4 cm wide and high (EMU: 360000 per cm).
        /// </summary>
        private const long IMAGE_SIZE_EMU = 4 * 360000L;

        /// <summary>
        /// Creates an empty document at the path, replacing a file of that name.
        /// </summary>
        public static void CreateWordprocessingDocument(string documentPath)
        {
            using (var document = WordprocessingDocument.Create(documentPath, WordprocessingDocumentType.Document))
            {
                MainDocumentPart mainPart = document.AddMainDocumentPart();
                mainPart.Document = new Document(new Body());
                mainPart.Document.Save();
            }
        }

        /// <summary>
        /// Adds the table with the QR code in the first cell and the picture in the second.
        /// </summary>
        public static void CreateTable(string documentPath, string qrCodePath, string userPicturePath)
        {
            using (var document = WordprocessingDocument.Open(documentPath, true))
            {
                MainDocumentPart mainPart = document.MainDocumentPart;
                var row = new TableRow(
                    new TableCell(new Paragraph(new Run(AddImage(mainPart, qrCodePath, 1)))),
                    new TableCell(new Paragraph(new Run(AddImage(mainPart, userPicturePath, 2)))));
                mainPart.Document.Body.Append(new Table(row));
                mainPart.Document.Save();
            }
        }

        private static Drawing AddImage(MainDocumentPart mainPart, string imagePath, uint id)
        {
            ImagePart imagePart = mainPart.AddImagePart(Path.GetExtension(imagePath).ToLowerInvariant() == ".png" ? ImagePartType.Png : ImagePartType.Jpeg);
            using (var stream = File.OpenRead(imagePath))
            {
                imagePart.FeedData(stream);
            }

            string name = Path.GetFileName(imagePath);
            return new Drawing(
                new DW.Inline(
                    new DW.Extent() { Cx = IMAGE_SIZE_EMU, Cy = IMAGE_SIZE_EMU },
                    new DW.DocProperties() { Id = id, Name = name },
                    new A.Graphic(
                        new A.GraphicData(
                            new PIC.Picture(
                                new PIC.NonVisualPictureProperties(
                                    new PIC.NonVisualDrawingProperties() { Id = id, Name = name },
                                    new PIC.NonVisualPictureDrawingProperties()),
                                new PIC.BlipFill(
                                    new A.Blip() { Embed = mainPart.GetIdOfPart(imagePart) },
                                    new A.Stretch(new A.FillRectangle())),
                                new PIC.ShapeProperties(
                                    new A.Transform2D(
                                        new A.Offset() { X = 0L, Y = 0L },
                                        new A.Extents() { Cx = IMAGE_SIZE_EMU, Cy = IMAGE_SIZE_EMU }),
                                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                        { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
                {
                    DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U
                });
        }
    }
}
