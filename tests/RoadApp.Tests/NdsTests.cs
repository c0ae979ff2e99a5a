/*
 * Runs the stress calculation at report points after an ordinary solve, then checks the node
 * results and the comparison chart built from them. SolvedWithNds builds a four-layer construction
 * plus subgrade, solves it and places nodes with Set_nodes. For each node it then sets R and Z on
 * the calculation, calls Nds, and copies Sz back into the node. R and Z are set before each Nds
 * call, and Sz is read right after it, so every node gets its own result.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace RoadApp.Tests
{
    /// <summary>
    /// НДС job as p_run_nds drives it, with the native solver's stand-in built into the output.
    /// </summary>
    public class NdsTests
    {
        private static CalculationLayer Layer(int mat, double h, double es, double et, double esd, double nu)
        {
            return new CalculationLayer { Mat = mat, H = h, Es = es, Et = et, Esd = esd, Nu = nu, R0 = 9.8, M = 5.5, Alfa = 5.2, Ro = 2400 };
        }

        /// <summary>Catalog-like construction plus subgrade, prepared as setCalcToVariant,
        /// setGruntLayerToVariantCalc and Set_Rasch_Param do, solved, then run through НДС.</summary>
        private static VariantTabSheet SolvedWithNds(int number, double hTop)
        {
            CalculationCommonVariable cv = CalculationTests.Cv();

            // Only the upper layer thickness hTop, in metres, varies between callers; the other
            // layers are fixed.
            Calculation ca = new Calculation { k_v = 0.85 };
            ca.Constr.Layers.Add(Layer(1, hTop, 3200, 4500, 1800, 0.3));
            ca.Constr.Layers.Add(Layer(2, 0.08, 2000, 2800, 1200, 0.3));
            ca.Constr.Layers.Add(Layer(1001, 0.2, 350, 350, 350, 0.3));
            ca.Constr.Layers.Add(Layer(1005, 0.3, 220, 220, 220, 0.3));
            CalculationTests.AddSubgrade(ca, cv, 12);
            CalculationTests.SetRaschParam(ca, cv);
            ca.solve(ca.Constr, cv);

            ca.Set_nodes();
            foreach (Calculation.node nod in ca.Nodes)
            {
                // Set_nodes can leave empty slots in Nodes, such as index 2, which the first test
                // checks is null.
                if (nod == null) continue;
                ca.R = (float)nod.R;
                ca.Z = (float)nod.Z;
                ca.Nds(ca.Constr);
                nod.Sz = ca.Sz;
            }
            // p_run_nds puts σ_z of M1 into the table this way.
            ca.Nds_result[1, 2] = ca.Nodes[1].Sz;
            return new VariantTabSheet { Номер = number, Галочка = true, calc = ca };
        }

        [Fact]
        public void NdsAtReportPoints_SurfaceStressIsLoadPressureAndFallsWithDepth()
        {
            Calculation ca = SolvedWithNds(1, 0.05).calc;
            List<Calculation.node> n = ca.Nodes;

            Assert.Equal(7, n.Count);
            Assert.Null(n[2]);
            // Node 0 lies deeper than node 1, and node 1 lies below the surface.
            Assert.True(n[0].Z > n[1].Z && n[1].Z > 0);
            // Pint is divided by 1e6 to put it on the scale of Sz; node 5's stress must match it
            // to 3 decimal places.
            double p = ca.Pint / 1e6;
            Assert.Equal(p, Math.Abs(n[5].Sz), 3);
            Assert.True(Math.Abs(n[1].Sz) < Math.Abs(n[5].Sz));
            Assert.True(Math.Abs(n[0].Sz) < Math.Abs(n[1].Sz));
        }

        [Fact]
        public void SetNodes_RerunAfterAThicknessEditHoldsOnlyTheNewPoints()
        {
            Calculation ca = SolvedWithNds(1, 0.05).calc;
            // Thickening the fourth layer by 0.1 moves the subgrade. Re-running Set_nodes must
            // replace the old nodes rather than append to them, so the count stays 7 and node 0
            // sits at Z_gr[0] - 0.001 from the new solve.
            ca.Constr.Layers[3].H += 0.1;
            ca.solve(ca.Constr, CalculationTests.Cv());
            ca.Set_nodes();
            Assert.Equal(7, ca.Nodes.Count);
            Assert.Equal(ca.Z_gr[0] - 0.001, ca.Nodes[0].Z, 9);
        }

        [Fact]
        public void CompareNds_TakesClickedCellOfEachVariantWithResults()
        {
            Summary s = new Summary();
            s.Варианты.Add(SolvedWithNds(1, 0.05));
            // Variant 2 has a bare, unsolved Calculation and variant 4 is unticked; both must be
            // left out, leaving two chart items.
            s.Варианты.Add(new VariantTabSheet { Номер = 2, Галочка = true, calc = new Calculation() });
            s.Варианты.Add(SolvedWithNds(3, 0.12));
            s.Варианты.Add(new VariantTabSheet { Номер = 4, Галочка = false, calc = SolvedWithNds(4, 0.1).calc });
            s.NdsPointIndex = 1;
            s.NdsParameterIndex = 2;

            // Assert.Single both checks that there is exactly one series and returns it. The
            // series is named after the chosen parameter and point and holds one item per
            // remaining variant, in list order.
            SeriesData series = Assert.Single(new DiagramNDSViewModel(s).Series);

            Assert.Equal("σ_z в точке M1", series.SeriesDisplayName);
            Assert.Equal(2, series.Items.Count);
            Assert.Equal("Вариант 1", series.Items[0].Category);
            Assert.Equal("Вариант 3", series.Items[1].Category);
            Assert.Equal(s.Варианты[0].calc.Nodes[1].Sz, series.Items[0].Number);
            Assert.Equal(s.Варианты[2].calc.Nodes[1].Sz, series.Items[1].Number);
        }
    }
}
