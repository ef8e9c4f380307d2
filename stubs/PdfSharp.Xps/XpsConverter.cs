// Stand-in for the PdfSharp.Xps package, which no registry here serves. It holds only the member
// that Printer.Save calls. It reads the XPS package and writes one PDF page per FixedPage through
// PdfSharpCore, with the text of each Glyphs element in "Courier New"; paths and images are left
// out, so it is not a renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace PdfSharp.Xps
{
	public static class XpsConverter
	{
		// XPS measures in 1/96 inch, PDF in points of 1/72 inch.
		const double PointsPerUnit = 72.0 / 96.0;

		public static void Convert(string xpsFilename, string pdfFilename, int docIndex)
		{
			using (ZipArchive xps = ZipFile.OpenRead(xpsFilename))
			using (PdfDocument pdf = new PdfDocument())
			{
				string seqName = xps.Entries.Select(e => e.FullName).FirstOrDefault(n => n.EndsWith(".fdseq", StringComparison.OrdinalIgnoreCase))
					?? throw new InvalidDataException("No FixedDocumentSequence in " + xpsFilename);
				string docName = Sources(xps, seqName, "DocumentReference").ElementAt(docIndex);
				foreach (string pageName in Sources(xps, docName, "PageContent"))
				{
					XElement fixedPage = Read(xps, pageName);
					PdfPage page = pdf.AddPage();
					page.Width = XUnit.FromPoint(Number(fixedPage, "Width") * PointsPerUnit);
					page.Height = XUnit.FromPoint(Number(fixedPage, "Height") * PointsPerUnit);
					using (XGraphics gfx = XGraphics.FromPdfPage(page))
					{
						foreach (XElement glyphs in fixedPage.Descendants().Where(e => e.Name.LocalName == "Glyphs"))
						{
							DrawGlyphs(gfx, glyphs);
						}
					}
				}
				pdf.Save(pdfFilename);
			}
		}

		static void DrawGlyphs(XGraphics gfx, XElement glyphs)
		{
			string text = (string)glyphs.Attribute("UnicodeString") ?? "";
			// "{}" only escapes a string that would otherwise start with a brace.
			if (text.StartsWith("{}"))
			{
				text = text.Substring(2);
			}
			if (text.Length == 0)
			{
				return;
			}
			double x = Number(glyphs, "OriginX");
			double y = Number(glyphs, "OriginY");
			foreach (XElement canvas in glyphs.Ancestors().Where(e => e.Name.LocalName == "Canvas"))
			{
				string transform = (string)canvas.Attribute("RenderTransform");
				if (transform != null)
				{
					// A matrix "m11,m12,m21,m22,offsetX,offsetY"; only the offsets are applied.
					string[] m = transform.Split(',');
					x += double.Parse(m[4], CultureInfo.InvariantCulture);
					y += double.Parse(m[5], CultureInfo.InvariantCulture);
				}
			}
			var font = new XFont("Courier New", Number(glyphs, "FontRenderingEmSize") * PointsPerUnit, XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
			gfx.DrawString(text, font, XBrushes.Black, x * PointsPerUnit, y * PointsPerUnit);
		}

		// The Source of every element named localName in the part, resolved against the part's own
		// name, in document order.
		static IEnumerable<string> Sources(ZipArchive xps, string partName, string localName)
		{
			var partUri = new Uri(new Uri("http://xps/"), partName);
			return Read(xps, partName).Descendants()
				.Where(e => e.Name.LocalName == localName)
				.Select(e => Uri.UnescapeDataString(new Uri(partUri, (string)e.Attribute("Source")).AbsolutePath.TrimStart('/')))
				.ToList();
		}

		static XElement Read(ZipArchive xps, string partName)
		{
			ZipArchiveEntry entry = xps.Entries.FirstOrDefault(e => string.Equals(e.FullName, partName, StringComparison.OrdinalIgnoreCase))
				?? throw new InvalidDataException("Missing part " + partName);
			using (Stream stream = entry.Open())
			{
				return XElement.Load(stream);
			}
		}

		static double Number(XElement element, string attribute)
		{
			return double.Parse((string)element.Attribute(attribute), CultureInfo.InvariantCulture);
		}
	}
}
