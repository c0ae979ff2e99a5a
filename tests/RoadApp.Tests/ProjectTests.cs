/*
 * Checks that a project survives a save and reopen through BinarySerialization, and that the Word
 * report carries its content. SolvedProject builds a Summary with one ticked variant, solved
 * through CalculationTests.Build and given one NDS node and one NDS text cell, plus an unticked
 * empty variant. The tests use that pair to show that unticked variants are kept in the file but
 * left out of the report. A separate test writes a plain Hashtable to confirm that opening it as a
 * Summary throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace RoadApp.Tests
{
    /// <summary>
    /// A project with a solved, ticked variant: saved to .adp and opened again, and written as the
    /// Word report.
    /// </summary>
    public class ProjectTests
    {
        internal static Summary SolvedProject()
        {
            Summary summary = new Summary { RegionName = "Московская область", ObjectName = "Обход", D_klim_zone = 2, Pod_zone = 2, SNp = 1, Grunt = 11, K_nad_index = 2 };
            // Only one slot of N_1m is set, so the round trip is checked on that slot.
            summary.N_1m[3] = 120;
            summary.cv = CalculationTests.Cv();
            // The report test looks for this common-data line in the document.
            summary.cv.commonText = "Дорожно-климатическая зона: II2\n";
            с_material asphalt = new с_material { idm = 7, nm = "Плотный асфальтобетон", mat = 2, matBase = 2, e10 = 3200 };
            VariantTabSheet variant = new VariantTabSheet { Наименование = "Тип 1", Номер = 1, Галочка = true };
            variant.Слои.Add(new VariantLayerGrid { Название = "Верхний слой покрытия", Толщина = 5, idlr = 1, shortname = "Асфальтобетон", materials = new List<с_material> { asphalt }, selectedMateial = asphalt });
            variant.calc = CalculationTests.Build(summary.cv, 1.0);
            variant.calc.solve(variant.calc.Constr, summary.cv);
            // One node and one filled NDS text cell are what the report test relies on for the NDS
            // table and its "-0.6000" value.
            variant.calc.Nodes.Add(new Calculation.node(0, 0));
            variant.calc.Nds_result_text[5, 2] = "-0.6000";
            summary.Варианты.Add(variant);
            // This variant is neither ticked nor solved; it must be saved but not reported.
            summary.Варианты.Add(new VariantTabSheet { Наименование = "Тип 2", Номер = 2 });
            return summary;
        }

        [Fact]
        public void SavedProjectOpensWithItsInputsVariantsAndResults()
        {
            Summary summary = SolvedProject();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".adp");
            summary.serialize(path);
            // The file is deleted right after reading, since every later check uses the opened
            // object.
            Summary opened = BinarySerialization.ReadFromBinaryFile<Summary>(path);
            File.Delete(path);

            // The tuple compares the inputs in one assertion; N_1m[3] shows that array contents
            // survive the round trip.
            Assert.Equal(("Обход", 2, 2, 1.0, 11, 120), (opened.ObjectName, opened.D_klim_zone, opened.Pod_zone, opened.SNp, opened.Grunt, opened.N_1m[3]));
            Assert.Equal(2, opened.Варианты.Count);
            // ВариантыОтмеченные yields only the ticked variants; Assert.Single checks there is
            // one and returns it.
            VariantTabSheet variant = Assert.Single(opened.ВариантыОтмеченные);
            Assert.Equal("Асфальтобетон", variant.Слои[0].shortname);
            Assert.Equal(3200, variant.Слои[0].selectedMateial.e10);
            Calculation solved = summary.Варианты[0].calc;
            Assert.Equal(solved.Constr.Layers.Select(l => l.H), variant.calc.Constr.Layers.Select(l => l.H));
            // The success flag, the margin and the active report of the solved calculation must
            // come back unchanged.
            Assert.Equal((solved.isSuccess, solved.K_pr_zap, solved.active_report), (variant.calc.isSuccess, variant.calc.K_pr_zap, variant.calc.active_report));
            Assert.Equal(2, opened.cv.D_klim_zone);
        }

        [Fact]
        public void OpenRefusesAFileHoldingTypesOutsideTheProject()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".adp");
            // A Hashtable can be serialized but is not a project type, so reading it back as a
            // Summary must raise SerializationException.
            BinarySerialization.WriteToBinaryFile(path, new System.Collections.Hashtable { { "ObjectName", "Обход" } });
            try
            {
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => BinarySerialization.ReadFromBinaryFile<Summary>(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WordReportHoldsCommonDataLayersReportAndNdsTable()
        {
            Summary summary = SolvedProject();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            WordReport.Save(summary, path);
            string text;
            using (WordprocessingDocument document = WordprocessingDocument.Open(path, false))
            {
                // All text runs of the body are joined with newlines, so each expected phrase is
                // found as long as it lies within a single run.
                text = string.Join("\n", document.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>().Select(t => t.Text));
            }
            File.Delete(path);

            Assert.Contains("Дорожно-климатическая зона: II2", text);
            Assert.Contains("Вариант 1. Тип 1", text);
            Assert.Contains("Верхний слой покрытия", text);
            Assert.Contains("Плотный асфальтобетон", text);
            Assert.Contains("Расчет на упругий прогиб", text);
            Assert.Contains("σ_z", text);
            Assert.Contains("-0.6000", text);
            // The name of the unticked variant must be absent from the report.
            Assert.DoesNotContain("Тип 2", text);
        }
    }
}
