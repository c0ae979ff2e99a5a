/*
 * Builds a .docx with the Open XML SDK. It writes a title, the object and region line and
 * cv.commonText, then for each ticked variant a layer table, its strength report and, when НДС
 * nodes exist, a points-by-parameters table. paragraph turns text into one run, keeping line
 * breaks, and table wraps every cell in such a paragraph.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace RoadApp
{
    /// <summary>
    /// Отчет проекта в формате Word (.docx): общие данные и для каждого отмеченного варианта его
    /// слои, отчет расчета на прочность и таблица НДС, если она рассчитана.
    /// </summary>
    public static class WordReport
    {
        public static void Save(Summary summary, string path)
        {
            // Disposing the document at the end of the using block writes the package to path.
            using (WordprocessingDocument document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                Body body = new Body();
                // The main part and its Document have to exist before the body is filled.
                document.AddMainDocumentPart().Document = new Document(body);

                body.Append(paragraph("Отчет о расчете дорожной одежды", true));
                body.Append(paragraph(string.Format("Объект: {0}. Район проектирования: {1}", summary.ObjectName, summary.RegionName), false));
                body.Append(paragraph(summary.cv.commonText, false));

                foreach (VariantTabSheet variant in summary.ВариантыОтмеченные)
                {
                    body.Append(paragraph(string.Format("Вариант {0}. {1}", variant.Номер, variant.Наименование), true));
                    List<string[]> layers = new List<string[]> { new[] { "№", "Слой", "Материал", "Толщина, см" } };
                    foreach (VariantLayerGrid layer in variant.Слои)
                    {
                        // Each layer becomes one row of four cells. The material name is read from
                        // selectedMateial.nm.
                        layers.Add(new[] { layer.idlr.ToString(), layer.Название, layer.selectedMateial.nm, layer.Толщина.ToString() });
                    }
                    body.Append(table(layers));

                    // A variant without a calculation gets only its layer table.
                    if (variant.calc == null) continue;
                    body.Append(paragraph(variant.calc.active_report, false));

                    // This is the same test DiagramNDSViewModel uses to decide whether a variant
                    // has НДС results.
                    if (variant.calc.Nodes.Count != 0)
                    {
                        body.Append(paragraph("Напряженно-деформированное состояние в расчетных точках", true));
                        List<string[]> nds = new List<string[]>();
                        List<string> header = new List<string> { "Точка" };
                        // The header row has one more cell than there are parameters, because the
                        // "Точка" column comes first.
                        header.AddRange(variant.calc.Nds_names_parameters);
                        nds.Add(header.ToArray());
                        for (int i = 0; i < variant.calc.Nds_names_point.Length; i++)
                        {
                            List<string> row = new List<string> { variant.calc.Nds_names_point[i] };
                            for (int j = 0; j < variant.calc.Nds_names_parameters.Length; j++)
                            {
                                // A cell whose text is null is printed as "-". For example, 3
                                // points and 4 parameters give a table of 4 rows by 5 columns.
                                row.Add(variant.calc.Nds_result_text[i, j] ?? "-");
                            }
                            nds.Add(row.ToArray());
                        }
                        body.Append(table(nds));
                    }
                }
            }
        }

        private static Paragraph paragraph(string text, bool bold)
        {
            Run run = new Run();
            if (bold) run.Append(new RunProperties(new Bold()));
            // Null text gives an empty paragraph. Each '\n' becomes a Break inside the same run,
            // so a multi-line report stays in one paragraph.
            string[] lines = (text ?? "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0) run.Append(new Break());
                // Preserve keeps leading and trailing spaces, which Word would otherwise drop.
                run.Append(new Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            return new Paragraph(run);
        }

        private static Table table(List<string[]> rows)
        {
            // Border Size is counted in eighths of a point, so 4 draws half-point single lines
            // around and between all cells.
            Table result = new Table(new TableProperties(new TableBorders(
                new TopBorder { Val = BorderValues.Single, Size = 4 },
                new BottomBorder { Val = BorderValues.Single, Size = 4 },
                new LeftBorder { Val = BorderValues.Single, Size = 4 },
                new RightBorder { Val = BorderValues.Single, Size = 4 },
                new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 },
                new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 })));
            // The first row gets no special header formatting; it is bold only if its text was
            // given that way, which table never does.
            foreach (string[] cells in rows)
            {
                TableRow row = new TableRow();
                foreach (string cell in cells)
                {
                    row.Append(new TableCell(paragraph(cell, false)));
                }
                result.Append(row);
            }
            return result;
        }
    }
}
