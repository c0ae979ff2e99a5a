/*
 * Checks the DXF drawing by running DrawingPrepareFile on a Summary whose variants are solved
 * here, then reading the saved file back as alternating group-code and value lines. Solved copies
 * each grid layer's selected material into a CalculationLayer, adds the subgrade and design
 * parameters through the CalculationTests helpers, solves, and appends the variant to the summary.
 * The second test draws only the source-parameters table with empty lists and checks its
 * horizontal rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace RoadApp.Tests
{
    /// <summary>
    /// The drawing job as btnSaveDrawing runs it: DrawingPrepareFile on the project's ticked
    /// variants, the saved DXF read back as group code / value pairs.
    /// </summary>
    public class DrawingTests
    {
        /// <summary>
        /// The shortname is the first word of the layer name, and the material name is "марка" plus
        /// the material number. Both reappear in the layer captions checked below.
        /// </summary>
        private static VariantLayerGrid Layer(string name, int h, int mat, double e10, double e20, double ei)
        {
            return new VariantLayerGrid { Название = name, shortname = name.Split(' ')[0], Толщина = h, selectedMateial = new с_material { nm = "марка " + mat, mat = mat, e10 = e10, e20 = e20, ei = ei, m = 5.5, a2 = 5.2, r0 = 9.8, ro = 2400, nu = 0.3 } };
        }

        /// <summary>A ticked variant solved as setCalcToVariant, setGruntLayerToVariantCalc and
        /// Set_Rasch_Param prepare it (climate zone 2).</summary>
        private static VariantTabSheet Solved(Summary s, int number, string name, params VariantLayerGrid[] layers)
        {
            CalculationCommonVariable cv = s.cv;
            // k_v comes from the summary, and the Calculation is created fresh, so the layers
            // added below are its only construction layers.
            VariantTabSheet v = new VariantTabSheet { Номер = number, Наименование = name, Галочка = true, calc = new Calculation { k_v = s.k_v } };
            v.Слои.AddRange(layers);
            foreach (VariantLayerGrid l in v.Слои)
            {
                с_material m = l.selectedMateial;
                // Type numbers the layers from 1 in grid order, and thickness goes from
                // centimetres to metres (7 becomes 0.07). Et falls back to e10 when ei is 0, as it
                // is for the crushed-stone and gravel layers here.
                v.calc.Constr.Layers.Add(new CalculationLayer { Type = v.calc.Constr.Layers.Count + 1, Name = l.shortname + " (" + m.nm + ")", Mat = m.mat, H = l.Толщина / 100.0,
                    Et = m.ei != 0 ? m.ei : m.e10, Es = m.e10, Esd = m.e20, Alfa = m.a2, M = m.m, Ro = m.ro, Nu = m.nu, R0 = m.r0 });
            }
            Calculation ca = v.calc;
            // The subgrade soil s.Grunt is appended after all grid layers, then the design
            // parameters are set, and only then is the construction solved.
            CalculationTests.AddSubgrade(ca, cv, s.Grunt);
            CalculationTests.SetRaschParam(ca, cv);
            ca.solve(ca.Constr, cv);
            // Adding the variant to Варианты is what lets DrawingPrepareFile see it.
            s.Варианты.Add(v);
            return v;
        }

        /// <summary>The texts of the TEXT and MTEXT entities (MTEXT pieces in group 3 joined).</summary>
        private static List<string> Texts(string path)
        {
            string[] lines = File.ReadAllLines(path);
            List<string> texts = new List<string>();
            string kind = "", pieces = "";
            // DXF stores each item as a group-code line followed by a value line, so the loop
            // steps in pairs. Code 0 starts a new entity and clears the collected pieces; for TEXT
            // and MTEXT, code 3 pieces are joined in front of the final code 1 value.
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                string code = lines[i].Trim();
                if (code == "0") { kind = lines[i + 1]; pieces = ""; }
                else if ((kind == "TEXT" || kind == "MTEXT") && code == "3") pieces += lines[i + 1];
                else if ((kind == "TEXT" || kind == "MTEXT") && code == "1") texts.Add(pieces + lines[i + 1]);
            }
            return texts;
        }

        [Fact]
        public void DrawingShowsSolvedTickedVariantsOnly()
        {
            Summary s = new Summary { ObjectName = "Обход села", RegionName = "Тверская область", D_klim_zone = 2, Grunt = 12 };
            s.cv = CalculationTests.Cv();
            // The first variant totals 7 + 8 + 36 + 30 = 81 cm and solves; the second, only 9 cm
            // thick, fails. Both are ticked, so the drawing must leave out the failed one by its
            // result.
            VariantTabSheet good = Solved(s, 1, "Щебеночное основание", Layer("Асфальтобетон плотный", 7, 1, 3200, 1800, 4500),
                Layer("Асфальтобетон пористый", 8, 2, 2000, 1200, 2800), Layer("Щебень фракционированный", 36, 1001, 350, 350, 0), Layer("Гравийно-песчаная смесь", 30, 1005, 220, 220, 0));
            VariantTabSheet weak = Solved(s, 2, "Тонкое покрытие", Layer("Асфальтобетон плотный", 3, 1, 3200, 1800, 4500), Layer("Гравийно-песчаная смесь", 6, 1005, 220, 220, 0));
            Assert.True(good.calc.isSuccess);
            Assert.False(weak.calc.isSuccess);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dxf");
            try
            {
                // Constructing DrawingPrepareFile writes the file to path; no further call is
                // made.
                new DrawingPrepareFile(s, path);
                List<string> texts = Texts(path);

                Assert.Contains("Обход села", texts);
                // \P is the MTEXT paragraph break between the variant number and its name.
                Assert.Contains("Вариант 1. \\PЩебеночное основание", texts);
                for (int i = 0; i < good.Слои.Count; i++)
                {
                    VariantLayerGrid l = good.Слои[i];
                    // Each layer caption reads position, full name, short name and, in brackets,
                    // the material grade.
                    Assert.Contains(String.Format("{0}. {1} - {2} ({3})", i + 1, l.Название, l.shortname, l.selectedMateial.nm), texts);
                    Assert.Contains(l.Толщина.ToString(), texts);
                }
                // The total, and the 7 cm layer whose H * 100 is 7.000000000000001 before rounding.
                Assert.Contains("81", texts);
                // Margins are printed as whole percents; for example, a margin of 0.123 appears as
                // "Запас = 12%".
                foreach (double margin in new[] { good.calc.K_pr_zap, good.calc.K_sd_zap[0], good.calc.K_is_zap })
                {
                    Assert.Contains(texts, t => t.Contains(String.Format("Запас = {0:f0}%", margin * 100)));
                }
                // Variant 2 is ticked but unsolved, so neither its number nor its name may appear.
                Assert.DoesNotContain(texts, t => t.Contains("Вариант 2.") || t.Contains("Тонкое покрытие"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SourceParametersTableDrawsItsRowLines()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dxf");
            // Drawing is used directly here with two empty parameter lists, so only the table
            // frame is drawn.
            global::RoadApp.Drawing.Drawing drawing = new global::RoadApp.Drawing.Drawing("Схема", path);
            drawing.drawTableSourceParameters(new List<global::RoadApp.Drawing.DrawingParameter>(), new List<global::RoadApp.Drawing.DrawingParameter>());
            drawing.createDocument();
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);

            // LINE entities as start and end points (group codes 10, 20, 11, 21).
            List<string> segments = new List<string>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                if (lines[i].Trim() == "0" && lines[i + 1] == "LINE")
                {
                    Dictionary<string, string> point = new Dictionary<string, string>();
                    // The group values of each LINE are read until the next code 0; keys 10 and 20
                    // hold the start point, and keys 11 and 21 hold the end point.
                    for (int j = i + 2; j + 1 < lines.Length && lines[j].Trim() != "0"; j += 2)
                        point[lines[j].Trim()] = lines[j + 1].Trim();
                    segments.Add($"{point["10"]},{point["20"]}-{point["11"]},{point["21"]}");
                }
            }
            // Seven rules at y = 0, 25, …, 150, each spanning x 0 to 125, bound six rows. For row
            // 2 the expected segment is "0.0,50.0-125.0,50.0".
            for (int row = 0; row <= 6; row++)
                Assert.Contains($"0.0,{row * 25}.0-125.0,{row * 25}.0", segments);
        }
    }
}
