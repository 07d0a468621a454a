/*
 * Builds a report model from the picked objects and writes it as RTF. A material and a file name
 * are asked for first. Gem objects are grouped into one row per template name and rounded size.
 * Every other object becomes an item built with the chosen material. It is filed under Metals or
 * Others by that material's type. WriteReport turns the model into paragraphs and tables. AddRow
 * formats each cell by its runtime type, with Format shared for numbers.
 */
namespace EvroTra.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using EvroTra.Materials;
    using EvroTra.Objects;
    using EvroTra.Report;
    using EvroTra.RTF;
    using EvroTra.RTF.Contents;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Writes a report of the selected objects as an RTF file: the gems with their count, size and
    /// weight, and the other objects in a material with their preview, extents and weight.
    /// </summary>
    public class ReportCommand : Command
    {
        public override string EnglishName
        {
            get { return "Report"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select objects for the report", false, ObjectType.AnyObject, out refs);
            if (rc != Result.Success)
                return rc;

            EvsaVanMaterial material;
            if (!MaterialCommand.GetMaterial(out material))
                return Result.Cancel;

            string fileName = string.Empty;
            rc = RhinoGet.GetString("File name of the report", false, ref fileName);
            if (rc != Result.Success)
                return rc;

            ReportObject report = new ReportObject();
            // The project name is the bare file name, so "rings/band.rtf" gives "band".
            report.ProjectName = Path.GetFileNameWithoutExtension(fileName);
            List<RhinoObject> objects = refs.Select(r => r.Object()).ToList();
            // The key joins template name and size rounded to two decimals, e.g. "Oval|1.5", so
            // sizes of 1.504 and 1.496 share one row.
            foreach (var gems in objects.OfType<GemObject>().GroupBy(g => g.GetGem().GemTemplate.Name + "|" + g.GetX().ToString("0.##", CultureInfo.InvariantCulture)))
            {
                // The first gem of the group supplies the material, size and unit weight for the
                // whole row.
                GemObject gem = gems.First();
                EvsaVanMaterial gemMaterial = gem.EvsaVanMaterialGem;
                // A gem with no material of its own falls back to the library's default gem
                // material.
                if (gemMaterial == null)
                    Kernel.LibraryMaterial.GetDefaultGemMaterial(out gemMaterial);
                report.Gems.Add(new GemReportObject
                {
                    Quantity = gems.Count(),
                    Type = gem.GetGem().GemTemplate.Name,
                    Size = gem.GetX(),
                    WeightUnitary = gem.GetGem().GetWeightInQt(gemMaterial.Density),
                    Material = gemMaterial.Name
                });
            }
            // The material is the same on every pass, so all non-gem objects land in one list,
            // Metals or Others.
            foreach (RhinoObject obj in objects.Where(o => !(o is GemObject)))
            {
                bool metal = material.Type == EvsaVanMaterialType.Metal;
                // The material's name and density and the metal flag go into GenerateItem, which
                // builds the row's values.
                ItemReportObject item = ItemReportObject.GenerateItem(doc, obj, material.Name, material.Density, metal);
                if (metal)
                    report.Metals.Add(item);
                else
                    report.Others.Add(item);
            }

            WriteReport(report, fileName);
            RhinoApp.WriteLine("Report written to {0}", fileName);
            return Result.Success;
        }

        /// <summary>
        /// Writes the report as an RTF document: a title, the table of gems and the table of the other objects.
        /// </summary>
        private static void WriteReport(ReportObject report, string fileName)
        {
            RtfDocument document = new RtfDocument();
            document.Contents.Add(new RtfParagraph("Report: " + report.ProjectName));

            // The gem heading and table appear only when at least one gem was grouped.
            if (report.Gems.Count > 0)
            {
                document.Contents.Add(new RtfParagraph("Gems"));
                RtfTable gems = new RtfTable();
                document.Contents.Add(gems);
                AddRow(gems, "Quantity", "Gem", "Size (mm)", "Weight (ct)", "Material");
                foreach (GemReportObject gem in report.Gems)
                    AddRow(gems, gem.Quantity, gem.Type, gem.Size, gem.Quantity * gem.WeightUnitary, gem.Material);
            }

            // Both lists share one layout; the reference test below picks the heading, and an
            // empty list adds nothing.
            foreach (List<ItemReportObject> items in new[] { report.Metals, report.Others })
            {
                if (items.Count == 0)
                    continue;
                document.Contents.Add(new RtfParagraph(items == report.Metals ? "Metals" : "Others"));
                RtfTable table = new RtfTable();
                // The first column is given 6f for the preview image and four default columns
                // follow, one per cell of each row.
                table.Columns.Add(new RtfTableColumn(6f));
                for (int i = 0; i < 4; i++)
                    table.Columns.Add();
                document.Contents.Add(table);
                AddRow(table, "Preview", "Name", "Size (mm)", "Material", "Weight (g)");
                foreach (ItemReportObject item in items)
                    AddRow(table, item.Preview, item.Name ?? string.Empty, Format(item.DimX) + " x " + Format(item.DimY) + " x " + Format(item.DimZ),
                        item.MaterialName, item.Weight);
            }

            // The file is written only after every paragraph and table has been added.
            document.Save(fileName);
        }

        /// <summary>
        /// Appends one row and fills it cell by cell, in the order given.
        /// </summary>
        private static void AddRow(RtfTable table, params object[] cells)
        {
            RtfTableRow row = new RtfTableRow();
            table.Rows.Add(row);
            foreach (object cell in cells)
            {
                // Bitmaps become PNG images and doubles go through Format. Anything else, such as
                // an int quantity or a string, is turned into text with invariant culture.
                if (cell is Bitmap)
                    row.Cells.Add(new RtfImage((Bitmap)cell, RtfImageFormat.Png));
                else if (cell is double)
                    row.Cells.Add(Format((double)cell));
                else
                    row.Cells.Add(Convert.ToString(cell, CultureInfo.InvariantCulture));
            }
        }

        private static string Format(double value)
        {
            // Keeps at most three decimals and drops trailing zeros, with a dot as separator:
            // 1.23456 gives "1.235" and 3.0 gives "3".
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
