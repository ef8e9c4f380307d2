/*
 * Lays out measurement results as A4 WPF flow documents and then shows them in a preview window or
 * writes them to PDF. Each layout method rebuilds the shared doc field from the name and
 * measurement list given to the constructor and returns the same instance. The layout methods are
 * a three-across card grid, a single summary card and a paged table. A layout call must therefore
 * come before DoPreview or Save, which both paginate doc into a temporary XPS file. DoPreview
 * reads that file back into a modal viewer, while Save converts it to PDF and logs any failure to
 * error.log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Xml;
using PdfSharp.Xps;

namespace Raldatia
{
	public class Printer
	{
		/// <summary>
		/// Printed on every card and table row, and placed in the preview window's title.
		/// </summary>
		string name;
		/// <summary>
		/// Replaced by each call to Grid, SelectedGrid or List, and null until one of them runs.
		/// </summary>
		FlowDocument doc;
		/// <summary>
		/// Only the reference is stored, so changes the caller makes to the list before a layout
		/// call appear in the output.
		/// </summary>
		List<Measurement> measurements;

		public Printer(string name, List<Measurement> measurements)
		{
			this.name = name;
			this.measurements = measurements;
		}

		/// <summary>
		/// Places one bordered card per measurement, three cards to a row and three rows to a page,
		/// so each section holds up to nine cards. For example, 10 measurements give a first page
		/// with three full rows, then a second page whose single row holds one card and two empty
		/// cells.
		/// </summary>
		public Printer Grid()
		{
			doc = PrepDocument("1.25cm", "2cm");

			TableRow tr1 = null;
			TableRowGroup tableRowGroup = null;

			int count = 0;
			int countMain = 0;
			foreach (Measurement ms in measurements)
			{
				// count is the number of cards placed so far, so a new row starts at cards 0, 3, 6
				// and so on. countMain counts rows, so a new page-breaking section and table start
				// every third row. The first card always takes both branches, so tr1 and
				// tableRowGroup are set before they are used.
				if (count++ % 3 == 0)
				{
					if (countMain++ % 3 == 0)
					{
						Section section = new Section();
						section.BreakPageBefore = true;
						Table table = new Table();
						section.Blocks.Add(table);
						doc.Blocks.Add(section);

						// Three equal star-width columns share the usable page width.
						for (int ix = 0; ix < 3; ix++)
						{
							TableColumn tc = new TableColumn();
							table.Columns.Add(tc);
							tc.Width = new GridLength(1, GridUnitType.Star);
						}

						tableRowGroup = new TableRowGroup();
						table.RowGroups.Add(tableRowGroup);
					}

					tr1 = new TableRow();
					tableRowGroup.Rows.Add(tr1);
				}

				// The cell's side padding leaves a gap between neighbouring cards, and its content
				// is a one-column table whose border draws the card frame.
				TableCell tc2 = new TableCell();
				tc2.Padding = new Thickness(5, 0, 5, 0);
				tr1.Cells.Add(tc2);

				Table table2 = new Table();
				tc2.Blocks.Add(table2);
				table2.Margin = new Thickness(0, 0, 0, 15);
				table2.Padding = new Thickness(5);
				table2.BorderBrush = new SolidColorBrush(Colors.Black);
				table2.BorderThickness = new Thickness(2);

				table2.Columns.Add(new TableColumn());

				var trg = new TableRowGroup();
				table2.RowGroups.Add(trg);

				var tr2 = new TableRow();
				trg.Rows.Add(tr2);
				TableCell tc3 = new TableCell(new Paragraph(new Run(string.Format("Name：{0}", name))));
				tc3.FontSize = 12;
				tc3.TextAlignment = TextAlignment.Center;
				tr2.Cells.Add(tc3);

				var tr3 = new TableRow();
				trg.Rows.Add(tr3);
				tc3 = new TableCell(new Paragraph(new Run(string.Format("Measurement Date & time：{0}", ms.TimeStamp.ToString("dd/M/yyyy 'at' HH:mm:ss")))));
				tc3.FontSize = 12;
				tc3.TextAlignment = TextAlignment.Center;
				tr3.Cells.Add(tc3);

				var tr4 = new TableRow();
				trg.Rows.Add(tr4);

				// Picks the English ordinal suffix from the last digit, then forces th for 11 to
				// 19: 21 gives st, 12 gives th and 3 gives rd.
				int lastDigit = ms.Number % 10;
				string suffix = "th";
				if (lastDigit == 1)
				{
					suffix = "st";
				}
				else if (lastDigit == 2)
				{
					suffix = "nd";
				}
				else if (lastDigit == 3)
				{
					suffix = "rd";
				}
				if (ms.Number > 10 && ms.Number < 20)
				{
					suffix = "th";
				}

				// The {0,2} specifier right-aligns the number in two characters, so 3 prints as a
				// space followed by 3rd.
				tc3 = new TableCell(new Paragraph(new Run(string.Format("Number of measurement：{0,2}" + suffix, ms.Number))));
				tc3.FontSize = 12;
				tc3.TextAlignment = TextAlignment.Center;
				tc3.Padding = new Thickness(0, 10, 0, 10);
				tr4.Cells.Add(tc3);

				var tr5 = new TableRow();
				trg.Rows.Add(tr5);
				tc3 = new TableCell(new Paragraph(new Run("Maximum tongue pressure")));
				tc3.FontSize = 12;
				tc3.TextAlignment = TextAlignment.Center;
				tc3.Padding = new Thickness(0, 10, 0, 0);
				tr5.Cells.Add(tc3);

				var tr6 = new TableRow();
				trg.Rows.Add(tr6);
				// Values show one decimal place, so 25.46 prints as 25.5 kPa.
				tc3 = new TableCell(new Paragraph(new Run(string.Format("{0:0.0} kPa", ms.BestPressure))));
				tc3.FontSize = 18;
				tc3.TextAlignment = TextAlignment.Center;
				tr6.Cells.Add(tc3);

				var tr7 = new TableRow();
				trg.Rows.Add(tr7);
				tc3 = new TableCell(new Paragraph(new Run("Target tongue pressure")));
				tc3.FontSize = 12;
				tc3.TextAlignment = TextAlignment.Center;
				tc3.Padding = new Thickness(0, 10, 0, 0);
				tr7.Cells.Add(tc3);

				var tr8 = new TableRow();
				trg.Rows.Add(tr8);
				tc3 = new TableCell(new Paragraph(new Run(string.Format("{0:0.0} kPa", ms.targetPressure))));
				tc3.FontSize = 18;
				tc3.TextAlignment = TextAlignment.Center;
				tc3.Padding = new Thickness(0, 0, 0, 20);
				tr8.Cells.Add(tc3);

				var tr9 = new TableRow();
				trg.Rows.Add(tr9);
				tc3 = new TableCell(new Paragraph(new Run("<Tongue pressure data>")));
				tc3.FontSize = 14;
				tc3.TextAlignment = TextAlignment.Center;
				tc3.Padding = new Thickness(0, 0, 0, 0);
				tr9.Cells.Add(tc3);
			}

			// Pads a partly filled last row with empty cells so every row has three cells. With 7
			// cards, count is 7 and 7 % 3 is 1, so two cells are added. An empty list skips this
			// step because count is 0.
			if (count % 3 != 0)
			{
				int val = 3 - count % 3;
				for (int ix = 0; ix < val; ix++)
				{
					TableCell tc2 = new TableCell();
					tc2.Padding = new Thickness(5, 0, 5, 0);
					tr1.Cells.Add(tc2);
				}
			}

			return this;
		}

		/// <summary>
		/// Builds one page holding a single card in the left third. The card shows the name, the
		/// given timestamp, one line per measurement with a circled marker and its best pressure,
		/// and the average, maximum and minimum. Those statistics come from the arguments and are
		/// not computed from the list here.
		/// </summary>
		public Printer SelectedGrid(float average, float min, float max, DateTime timestamp)
		{
			doc = PrepDocument("1.25cm", "2cm");

			TableRow tr1 = null;
			TableRowGroup tableRowGroup = null;

			Section section = new Section();
			section.BreakPageBefore = true;
			Table table = new Table();
			section.Blocks.Add(table);
			doc.Blocks.Add(section);

			for (int ix = 0; ix < 3; ix++)
			{
				TableColumn tc = new TableColumn();
				table.Columns.Add(tc);
				tc.Width = new GridLength(1, GridUnitType.Star);
			}

			tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);


			tr1 = new TableRow();
			tableRowGroup.Rows.Add(tr1);

			TableCell tc2 = new TableCell();
			tc2.Padding = new Thickness(5, 0, 5, 0);
			tr1.Cells.Add(tc2);

			Table table2 = new Table();
			tc2.Blocks.Add(table2);
			table2.Margin = new Thickness(0, 0, 0, 15);
			table2.Padding = new Thickness(5);
			table2.BorderBrush = new SolidColorBrush(Colors.Black);
			table2.BorderThickness = new Thickness(2);

			table2.Columns.Add(new TableColumn());

			var trg = new TableRowGroup();
			table2.RowGroups.Add(trg);

			var tr2 = new TableRow();
			trg.Rows.Add(tr2);
			TableCell tc3 = new TableCell(new Paragraph(new Run(string.Format("Name：{0}", name))));
			tc3.FontSize = 12;
			tc3.TextAlignment = TextAlignment.Center;
			tr2.Cells.Add(tc3);

			var tr3 = new TableRow();
			trg.Rows.Add(tr3);
			tc3 = new TableCell(new Paragraph(new Run(string.Format("Measurement Date & time：{0}", timestamp.ToString("dd/M/yyyy 'at' HH:mm:ss")))));
			tc3.FontSize = 12;
			tc3.TextAlignment = TextAlignment.Center;
			tr3.Cells.Add(tc3);

			var tr4 = new TableRow();
			trg.Rows.Add(tr4);
			tc3 = new TableCell(new Paragraph(new Run("Measurement Data")));
			tc3.FontSize = 16;
			tc3.TextAlignment = TextAlignment.Center;
			tc3.Padding = new Thickness(0, 10, 0, 0);
			tr4.Cells.Add(tc3);

			var tr5 = new TableRow();
			trg.Rows.Add(tr5);


			var grid = new Table();
			grid.Margin = new Thickness(0);
			grid.Padding = new Thickness(0);
			// Star weights 1:2:4:1 make the empty outer columns act as side margins around the
			// marker and value; the statistics table below uses 1:3:4:1.
			int[] cels = { 1, 2, 4, 1 };
			for (int ix = 0; ix < 4; ix++)
			{
				TableColumn tc = new TableColumn();
				grid.Columns.Add(tc);
				tc.Width = new GridLength(cels[ix], GridUnitType.Star);
			}

			var trg2 = new TableRowGroup();
			grid.RowGroups.Add(trg2);

			int ixn = 0;
			// Rows take the markers in order, so the list can hold at most three measurements; a
			// fourth would index past this array.
			string[] markers = { "①", "②", "③" };
			foreach (Measurement ms in measurements)
			{
				var tr = new TableRow();
				trg2.Rows.Add(tr);
				tr.Cells.Add(Cell());
				tr.Cells.Add(Cell(string.Format("{0}", markers[ixn++])));
				tr.Cells.Add(Cell(string.Format("{0:0.0} kPa", ms.BestPressure)));
				tr.Cells.Add(Cell());
			}
			tc3 = new TableCell(grid);

			tr5.Cells.Add(tc3);

			var tr6 = new TableRow();
			trg.Rows.Add(tr6);

			var grid2 = new Table();
			int[] cels1 = { 1, 3, 4, 1 };
			for (int ix = 0; ix < 4; ix++)
			{
				TableColumn tc = new TableColumn();
				grid2.Columns.Add(tc);
				tc.Width = new GridLength(cels1[ix], GridUnitType.Star);
			}

			var trg3 = new TableRowGroup();
			grid2.RowGroups.Add(trg3);

			var tr7 = new TableRow();
			trg3.Rows.Add(tr7);
			tr7.Cells.Add(Cell());
			tr7.Cells.Add(Cell("AVE:"));
			tr7.Cells.Add(Cell(string.Format("{0:0.0} kPa", average)));
			tr7.Cells.Add(Cell());

			var tr8 = new TableRow();
			trg3.Rows.Add(tr8);
			tr8.Cells.Add(Cell());
			tr8.Cells.Add(Cell("MAX:"));
			tr8.Cells.Add(Cell(string.Format("{0:0.0} kPa", max)));
			tr8.Cells.Add(Cell());

			var tr9 = new TableRow();
			trg3.Rows.Add(tr9);
			tr9.Cells.Add(Cell());
			tr9.Cells.Add(Cell("MIN:"));
			tr9.Cells.Add(Cell(string.Format("{0:0.0} kPa", min)));
			tr9.Cells.Add(Cell());


			tc3 = new TableCell(grid2);
			tr6.Cells.Add(tc3);

			var tr10 = new TableRow();
			trg.Rows.Add(tr10);
			tc3 = new TableCell(new Paragraph(new Run("<Tongue pressure data>")));
			tc3.FontSize = 14;
			tc3.TextAlignment = TextAlignment.Center;
			tc3.Padding = new Thickness(0, 0, 0, 0);
			tr10.Cells.Add(tc3);


			// Two empty cells fill the rest of the three-column row, so the card keeps one third
			// of the page width.
			for (int ix = 0; ix < 2; ix++)
			{
				tc2 = new TableCell();
				tc2.Padding = new Thickness(5, 0, 5, 0);
				tr1.Cells.Add(tc2);
			}

			return this;
		}

		/// <summary>
		/// Empty spacer cell for the outer columns of the inner grids.
		/// </summary>
		TableCell Cell()
		{
			return Cell("");
		}
		/// <summary>
		/// Shared style for grid cells: 18-point, right-aligned text with no padding, so values
		/// line up on their right edge.
		/// </summary>
		TableCell Cell(string contents)
		{
			return new TableCell(new Paragraph(new Run(contents)))
			{
				FontSize = 18,
				TextAlignment = TextAlignment.Right,
				Padding = new Thickness(0, 0, 0, 0)
			};
		}

		/// <summary>
		/// Builds a five-column table with a header row and one row per measurement. The rows are
		/// grouped into fixed-size blocks, and each block ends with a blank spacer row and a
		/// centred footer line.
		/// </summary>
		public Printer List()
		{
			doc = PrepDocument("2cm", "2cm");

			var table = new Table();
			doc.Blocks.Add(table);
			var tc = new TableColumn();
			table.Columns.Add(tc);
			// Widths are fixed in WPF device-independent units of 1/96 inch, 590 in all.
			tc.Width = new GridLength(135);
			tc = new TableColumn();
			table.Columns.Add(tc);
			tc.Width = new GridLength(210);
			tc = new TableColumn();
			table.Columns.Add(tc);
			tc.Width = new GridLength(70);
			tc = new TableColumn();
			table.Columns.Add(tc);
			tc.Width = new GridLength(85);
			tc = new TableColumn();
			table.Columns.Add(tc);
			tc.Width = new GridLength(90);

			var tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);

			var tr4 = new TableRow();
			tableRowGroup.Rows.Add(tr4);
			tr4.Cells.Add(new TableCell(new Paragraph(new Run("Name"))));
			tr4.Cells.Add(new TableCell(new Paragraph(new Run("Measurement Date & time "))));

			var num = new TableCell(new Paragraph(new Run("Number")));
			num.TextAlignment = TextAlignment.Right;
			tr4.Cells.Add(num);

			var max = new TableCell
			{
				TextAlignment = TextAlignment.Right,
			};
			max.Blocks.Add(new Paragraph(new Run("Maximum")));
			tr4.Cells.Add(max);

			var target = new TableCell
			{
				TextAlignment = TextAlignment.Right,
			};
			target.Blocks.Add(new Paragraph(new Run("Target")));
			tr4.Cells.Add(target);

			int count = 0;
			int countMain = 0;
			foreach (Measurement ms in measurements)
			{
				TableRow tr = new TableRow();
				tableRowGroup.Rows.Add(tr);
				tr.Cells.Add(new TableCell(new Paragraph(new Run(name))));
				tr.Cells.Add(new TableCell(new Paragraph(new Run(ms.TimeStamp.ToString("dd/M/yyyy HH:mm:ss")))));

				// Same ordinal rule as in Grid, but here a space separates the padded number from
				// its suffix.
				int lastDigit = ms.Number % 10;
				string suffix = "th";
				if (lastDigit == 1)
				{
					suffix = "st";
				}
				else if (lastDigit == 2)
				{
					suffix = "nd";
				}
				else if (lastDigit == 3)
				{
					suffix = "rd";
				}
				if (ms.Number > 10 && ms.Number < 20)
				{
					suffix = "th";
				}
				var num1 = new TableCell(new Paragraph(new Run(string.Format("{0,2} " + suffix, ms.Number))));
				num1.TextAlignment = TextAlignment.Right;
				tr.Cells.Add(num1);

				max = new TableCell
				{
					TextAlignment = TextAlignment.Right,
				};
				max.Blocks.Add(new Paragraph(new Run(string.Format("{0:0.0} kPa", ms.BestPressure))));
				tr.Cells.Add(max);

				target = new TableCell
				{
					TextAlignment = TextAlignment.Right,
				};
				target.Blocks.Add(new Paragraph(new Run(string.Format("{0:0.0} kPa", ms.targetPressure))));
				tr.Cells.Add(target);

				// countMain counts data rows in the current block, and count counts finished
				// blocks.
				countMain++;

				// The first block, which also contains the header row, holds 51 data rows, and
				// every later block holds 52.
				int ch = 51;
				if (count == 0)
				{
					ch = 51;
				}
				else
				{
					ch = 52;
				}

				// When a block fills, the counter resets and the spacer row and footer are
				// appended, so every block takes the same number of rows.
				if (countMain % ch == 0)
				{
					countMain = 0;
					count++;
					tr = new TableRow();
					tableRowGroup.Rows.Add(tr);
					var tc2 = new TableCell();
					tc2.ColumnSpan = 5;
					tr.Cells.Add(tc2);

					tr = new TableRow();
					tableRowGroup.Rows.Add(tr);
					var tc3 = new TableCell(new Paragraph(new Run("<Tongue pressure data>")));
					tc3.TextAlignment = TextAlignment.Center;
					tc3.ColumnSpan = 5;
					tr.Cells.Add(tc3);
				}


			}

			// A partly filled last block is padded with empty rows up to the block size before its
			// own spacer and footer, so the final footer lands where a full block's would. With 60
			// measurements, the first block takes 51 and count becomes 1, leaving 9 rows, so 52 -
			// 9 = 43 blank rows are added. An exact fill or an empty list leaves countMain at 0
			// and adds nothing, so an empty list gets only the header.
			int chIx = 0;
			if (count == 0)
			{
				chIx = 51;
			}
			else
			{
				chIx = 52;
			}

			if (countMain % chIx != 0)
			{
				int val = chIx - countMain % chIx;
				for (int ix = 0; ix < val; ix++)
				{
					TableRow tr = new TableRow();
					tableRowGroup.Rows.Add(tr);
					var tc2 = new TableCell();
					tc2.ColumnSpan = 5;
					tr.Cells.Add(tc2);
				}
				{
					TableRow tr = new TableRow();
					tableRowGroup.Rows.Add(tr);
					var tc2 = new TableCell();
					tc2.ColumnSpan = 5;
					tr.Cells.Add(tc2);

					tr = new TableRow();
					tableRowGroup.Rows.Add(tr);
					var tc3 = new TableCell(new Paragraph(new Run("<Tongue pressure data>")));
					tc3.TextAlignment = TextAlignment.Center;
					tc3.ColumnSpan = 5;
					tr.Cells.Add(tc3);
				}
			}

			return this;
		}

		/// <summary>
		/// Creates an A4 page of 21 by 29.7 cm with the given horizontal and vertical margins.
		/// LengthConverter turns the cm strings into device-independent units. An infinite
		/// ColumnWidth keeps FlowDocument from splitting the content into several columns per page.
		/// </summary>
		FlowDocument PrepDocument(string leftRightString, string topBottomString)
		{
			FlowDocument doc = new FlowDocument
			{
				FontFamily = new FontFamily("Courier New"),
				FontSize = 14,
				ColumnWidth = Double.PositiveInfinity
			};

			var lengthConverter = new LengthConverter();
			doc.PageWidth = (double)lengthConverter.ConvertFromInvariantString("21cm");
			doc.PageHeight = (double)lengthConverter.ConvertFromInvariantString("29.7cm");
			var leftRight = (double)lengthConverter.ConvertFromInvariantString(leftRightString);
			var topBottom = (double)lengthConverter.ConvertFromInvariantString(topBottomString);
			doc.PagePadding = new Thickness(leftRight, topBottom, leftRight, topBottom);

			return doc;
		}

		string _previewWindowXaml =
@"<Window
        xmlns                 ='http://schemas.microsoft.com/netfx/2007/xaml/presentation'
        xmlns:x               ='http://schemas.microsoft.com/winfx/2006/xaml'
        Title                 ='Print preview. @@TITLE'    
        WindowStartupLocation ='CenterOwner'>
        <DocumentViewer Name='dv1'/>
     </Window>";

		/// <summary>
		/// Shows doc in a modal viewer by writing it to a temporary XPS package and reading it back
		/// as a fixed document.
		/// </summary>
		public void DoPreview()
		{
			// GetRandomFileName returns a name with no directory, so the file is created in the
			// current working directory.
			string tempFilenameAndPath = Path.GetRandomFileName();
			try
			{
				// This writing package must be disposed before the file is reopened read-only
				// below.
				using (XpsDocument xpsDoc = new XpsDocument(tempFilenameAndPath, FileAccess.ReadWrite))
				{
					var docPolicy = new System.Windows.Xps.Serialization.XpsPackagingPolicy(xpsDoc);
					System.Windows.Xps.Serialization.XpsSerializationManager rsm = new System.Windows.Xps.Serialization.XpsSerializationManager(docPolicy, false);

					// Pagination happens here and uses the page size and padding set by
					// PrepDocument.
					DocumentPaginator paginator = ((IDocumentPaginatorSource)doc).DocumentPaginator;
					rsm.SaveAsXaml(paginator);
				}

				// The dialog is shown inside this using block, so the package stays open for as
				// long as the viewer displays its pages.
				using (XpsDocument xpsDoc = new XpsDocument(tempFilenameAndPath, FileAccess.Read))
				{
					FixedDocumentSequence docSeq = xpsDoc.GetFixedDocumentSequence();
					// The name goes inside a single-quoted XAML attribute, so apostrophes, ampersands
					// and angle brackets are escaped to keep the markup valid.
					StringReader stringReader = new StringReader(_previewWindowXaml.Replace("@@TITLE", System.Security.SecurityElement.Escape(name)));
					using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
					{
						Window w = XamlReader.Load(xmlReader) as Window;
						DocumentViewer dv1 = LogicalTreeHelper.FindLogicalNode(w, "dv1") as DocumentViewer;
						// ApplyTemplate builds the viewer's template so that named parts such as
						// the find toolbar host can be found by FindName.
						dv1.ApplyTemplate();
						var findToolbar = (dv1.Template.FindName("PART_FindToolBarHost", dv1)) as ContentControl;
						findToolbar.Visibility = System.Windows.Visibility.Hidden;
						dv1.Document = docSeq;
						w.ShowDialog();
					}
				}
			}
			finally
			{
				// Errors during deletion are ignored, so cleanup raises no error of its own.
				if (File.Exists(tempFilenameAndPath))
				{
					try
					{
						File.Delete(tempFilenameAndPath);
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Writes doc to pdfFileName through the same temporary XPS step, then converts it with
		/// PdfSharp.Xps. Failures do not reach the caller: they show an error box titled with title
		/// and append a record to the log.
		/// </summary>
		public void Save(string pdfFileName, string title)
		{
			string tempFilenameAndPath = Path.GetRandomFileName();
			try
			{
				using (XpsDocument xpsDoc = new XpsDocument(tempFilenameAndPath, FileAccess.ReadWrite))
				{
					var docPolicy = new System.Windows.Xps.Serialization.XpsPackagingPolicy(xpsDoc);
					System.Windows.Xps.Serialization.XpsSerializationManager rsm = new System.Windows.Xps.Serialization.XpsSerializationManager(docPolicy, false);

					DocumentPaginator paginator = ((IDocumentPaginatorSource)doc).DocumentPaginator;
					rsm.SaveAsXaml(paginator);
				}

				XpsConverter.Convert(tempFilenameAndPath, pdfFileName, 0);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Unable to save.", title, MessageBoxButton.OK, MessageBoxImage.Error);
				// Only one level of wrapping is removed, so the inner exception's details are
				// logged when there is one.
				if(ex.InnerException != null)
				{
					ex = ex.InnerException;
				}

				string folderPath = AppDomain.CurrentDomain.BaseDirectory;
				// {0} is the line break, so the five fields go one per line and a blank line
				// separates records.
				string msgToLog = String.Format("HResult:    {1}{0}HelpLink:   {2}{0}Message:    {3}{0}Source:     {4}{0}StackTrace: {5}{0}{0}", Environment.NewLine,
	  ex.HResult,
	  ex.HelpLink,
	  ex.Message,
	  ex.Source,
	  ex.StackTrace);
				// BaseDirectory normally ends with a directory separator, so the log file sits in
				// the application's folder.
				File.AppendAllText(string.Format("{0}error.log", folderPath), msgToLog);
			}
			finally
			{
				// The temporary XPS file is removed whether or not the conversion succeeded.
				if (File.Exists(tempFilenameAndPath))
				{
					try
					{
						File.Delete(tempFilenameAndPath);
					}
					catch { }
				}
			}
		}
	}
}
