/*
 * Exercises the road pavement strength and traffic calculations by building Calculation objects
 * step by step and running solve, progib or recomp_h on them. Cv makes the shared inputs. The
 * pavement layers come first, from a fixed list (Build) or from the catalog (FromCatalog).
 * AddSubgrade then appends the soil as the last layer, and SetRaschParam copies design values from
 * cv into the calculation. AddExtraLayer must follow AddSubgrade, since it inserts its layer just
 * above the soil. The class belongs to the source.db collection, so xUnit runs it apart from other
 * tests in that collection, which matters because FromCatalog changes the process's working
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace RoadApp.Tests
{
    /// <summary>
    /// Strength and traffic calculations through Calculation and CalculationCommonVariable, joined
    /// as MainWindow joins them (setCalcToVariant, setGruntLayerToVariantCalc, Set_Rasch_Param).
    /// </summary>
    [Collection("source.db")]
    public class CalculationTests
    {
        // Zone II, subzone 2, capital pavement, category III, reliability 0.95, load A1.
        internal static CalculationCommonVariable Cv(double snp = 1e6)
        {
            CalculationCommonVariable cv = new CalculationCommonVariable();
            cv.D_klim_zone = 2; cv.Pod_zone = 2; cv.Type_dor_od = 1; cv.Kat_dor = 3; cv.K_nad = 2;
            // snp is the design traffic in axle loads; FromCatalog divides it by 1e6 for the
            // catalog, so the default 1e6 becomes 1.0.
            cv.SNp = snp; cv.Type_relief = 1; cv.Konstr_osob = 0; cv.Zone_uvl = 1; cv.Rasch_nagr_os = 1;
            cv.set_cv_param();
            return cv;
        }

        /// <summary>
        /// h is in metres (Build passes 0.05 for 5 cm); r0, m and alfa stay 0 when omitted, as for
        /// the crushed stone and gravel layers in Build.
        /// </summary>
        private static CalculationLayer Layer(int mat, double h, double es, double esd, double et, double ro, double r0 = 0, double m = 0, double alfa = 0)
        {
            return new CalculationLayer { Mat = mat, H = h, Es = es, Esd = esd, Et = et, Ro = ro, R0 = r0, M = m, Alfa = alfa, Nu = 0.3 };
        }

        // As setGruntLayerToVariantCalc: the soil under the catalog layers.
        internal static void AddSubgrade(Calculation c, CalculationCommonVariable cv, int grunt)
        {
            // Type_grunt is derived from the soil code before Set_kW below reads it.
            cv.Grunt = grunt;
            cv.Type_grunt = cv.Set_Type_grunt(cv.Grunt);
            // Type 7 and Mat 3000 mark the soil layer; it is appended last, so all pavement layers
            // must already be in the list.
            CalculationLayer g = new CalculationLayer { isGrunt = true, Type = 7, Mat = 3000, Nu = 0.25, Name = cv.SetGruntLayerName(grunt) };
            c.Constr.Layers.Add(g);
            // Computed only after the soil joins the list, so H_stab sees the whole construction.
            c.H_stab = c.Set_H_stab(c.Constr);
            // kW[0] is the soil's design moisture ratio (0.63 × 1.171 ≈ 0.738 for loam in zone
            // II2, per the Set_kW test), and every soil value set below is read with it.
            c.kW[0] = c.Set_kW(cv, cv.D_klim_zone, cv.Pod_zone, cv.Zone_uvl, cv.Type_grunt, cv.Type_relief, cv.Konstr_osob, cv.K_nad);
            // One modulus serves as the soil's Es, Esd and Et.
            g.Es = g.Esd = g.Et = c.Set_E_gr(cv, c.kW[0], cv.Grunt);
            // Set_fi_gr and Set_c_gr each run twice: with cv.SNp for Fid and M_sz, and with 1.0
            // for Fis and M_st.
            g.Fid = c.Set_fi_gr(cv, c.kW[0], cv.Grunt, cv.SNp);
            g.Fis = c.Set_fi_gr(cv, c.kW[0], cv.Grunt, 1.0);
            g.M_sz = c.Set_c_gr(cv, c.kW[0], cv.Grunt, cv.SNp);
            g.M_st = c.Set_c_gr(cv, c.kW[0], cv.Grunt, 1.0);
            // tab_ro is indexed by soil code minus one, so grunt must be at least 1.
            g.Ro = cv.tab_ro[cv.Grunt - 1];
            // Nmedia counts every layer including the soil; AddExtraLayer recounts it after
            // inserting.
            c.Nmedia = c.Constr.Layers.Count;
        }

        // As Set_Rasch_Param.
        internal static void SetRaschParam(Calculation c, CalculationCommonVariable cv)
        {
            // adl is half of cv.D and Pint is P times 1e6; both are narrowed to float.
            c.adl = (float)cv.D / 2;
            c.Pint = (float)cv.P * 1000000;
            c.Ktab_pr = cv.Set_K_pr(cv.Type_dor_od, cv.Kat_dor, cv.K_nad);
            c.Ktab_is = cv.tab_k_iz[cv.K_nad - 1];
            // The shear factor takes the same table value as the bending one, both picked by K_nad
            // - 1.
            c.Ktab_sd = c.Ktab_is;
            c.H_stab = c.Set_H_stab(c.Constr);
            c.Vr = cv.Variaz;
            // K_2 depends on the layers' materials, which is why the Isgib test calls
            // SetRaschParam again after changing Mat.
            c.K_2 = c.Set_k2(cv);
            // Stored on cv first, then copied to c.t, so cv.K_nad must already be final.
            cv.K_norm_otkl = cv.Set_K_n_o(cv.K_nad);
            c.t = cv.K_norm_otkl;
        }

        // As setAdditionalLayerToVariantCalc: the extra layer of the given type above the soil.
        internal static CalculationLayer AddExtraLayer(Calculation c, CalculationCommonVariable cv, int type, double h)
        {
            // Any extra layer already in the construction is taken out first, so a second call
            // replaces it rather than stacking two.
            if (c.Constr.additionalLayer != null) c.Constr.Layers.Remove(c.Constr.additionalLayer);
            CalculationLayer a = new CalculationLayer { isAdditional = true, Type = 6, Mat = 2000, Nu = 0.25, H = h, Ro = 1850 };
            // type counts from 1: E_add_layer and Add_layer_text are indexed by type - 1.
            a.Es = a.Esd = a.Et = CalculationCommonVariable.E_add_layer[type - 1];
            a.Name = cv.Add_layer_text[type - 1];
            // Types 1 to 4 are read as soil codes of the same number, with moisture 0, and take
            // that soil's Ro in place of 1850. Type 5 and above gets none of these values.
            if (type < 5)
            {
                a.Fid = c.Set_fi_gr(cv, 0, type, cv.SNp);
                a.Fis = c.Set_fi_gr(cv, 0, type, 1.0);
                a.M_sz = c.Set_c_gr(cv, 0, type, cv.SNp);
                a.M_st = c.Set_c_gr(cv, 0, type, 1.0);
                a.Ro = cv.tab_ro[type - 1];
            }
            // Count - 1 puts the layer right above the soil; with an empty list the index is -1
            // and Insert throws.
            c.Constr.Layers.Insert(c.Constr.Layers.Count - 1, a);
            c.Constr.IsAdditionalLayer = true;
            c.Ad_type_add_layer = type;
            c.Nmedia = c.Constr.Layers.Count;
            return a;
        }

        // The first catalog variant of source.db for cv's zone, category III, reliability 0.95
        // and ΣNp, with thicknesses interpolated as prepareVariantsData does and layers made as
        // setCalcToVariant makes them, over the given soil.
        internal static Calculation FromCatalog(CalculationCommonVariable cv, int grunt)
        {
            // The working directory becomes the test output folder before DataBase is made, so
            // relative paths resolve there; this state is process-wide.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            // The catalog works in millions of axle loads: 2e6 becomes 2.0.
            double snp = cv.SNp / 1e6;
            DataBase db = new DataBase();
            // The text "0.95" matches the reliability that Cv sets through K_nad = 2.
            db.getData(new Summary { D_klim_zone = cv.D_klim_zone, Kat_dor = cv.Kat_dor, K_nad_text = "0.95", SNp = snp });
            Calculation c = new Calculation { k_v = 0.85 };
            // Rows are taken while their id equals the first row's id, so only the leading run of
            // one variant is used; an empty list gives no layers.
            foreach (VariantLayer l in db.allVariantsLayers.TakeWhile(l => l.id == db.allVariantsLayers[0].id))
            {
                с_material m = l.selectedMaterial;
                // Linear interpolation between h1 at @not and h2 at ndo, rounded with halves to
                // even and divided by 100: h1 = 20, h2 = 30, @not = 1, ndo = 3, snp = 2 gives 20 +
                // 10 / 2 × 1 = 25, so 0.25.
                double h = Math.Round(l.h1 + (l.h2 - l.h1) / (l.ndo - l.@not) * (snp - l.@not)) / 100;
                // Et falls back to e10 when ei is 0.
                c.Constr.Layers.Add(Layer(m.mat, h, m.e10, m.e20, m.ei != 0 ? m.ei : m.e10, m.ro, m.r0, m.m, m.a2));
            }
            AddSubgrade(c, cv, grunt);
            SetRaschParam(c, cv);
            return c;
        }

        // Dense and porous hot asphalt 5 + 8 cm, crushed stone 35 cm, gravel-sand mix 30 cm, then the soil (code 11, loam).
        internal static Calculation Build(CalculationCommonVariable cv, double k)
        {
            // k scales every pavement thickness: 1.0 gives 5, 8, 35 and 30 cm, and 0.6 gives 3,
            // 4.8, 21 and 18 cm.
            Calculation c = new Calculation();
            c.k_v = 0.85;
            c.Constr.Layers.Add(Layer(2, 0.05 * k, 3200, 1800, 4500, 2400, 9.8, 5.5, 5.2));
            c.Constr.Layers.Add(Layer(10, 0.08 * k, 2000, 1200, 2800, 2300, 8.0, 4.3, 5.9));
            c.Constr.Layers.Add(Layer(1004, 0.35 * k, 450, 450, 450, 2200));
            c.Constr.Layers.Add(Layer(1005, 0.30 * k, 220, 220, 220, 2000));
            AddSubgrade(c, cv, 11);
            SetRaschParam(c, cv);
            return c;
        }

        [Fact]
        public void Solve_PassesCatalogConstructionAndFailsThinnerOne()
        {
            CalculationCommonVariable cv = Cv();
            Calculation c = Build(cv, 1.0);
            c.solve(c.Constr, cv);
            // short_report is shown as the message if the check fails.
            Assert.True(c.isSuccess, c.short_report);
            Assert.True(c.K_pr_zap >= 0 && c.K_is_zap >= 0 && c.K_sd_zap[0] >= 0);
            Assert.InRange(c.E_pr, 241, 242.5); // 98.65 (6 - 3.55)
            Assert.Contains("Прочность обеспечена!", c.active_report);
            Assert.DoesNotContain("НЕ ОБЕСПЕЧЕНА", c.active_report);
            // The thin construction below is solved with this same cv, so StatusLineText goes from
            // empty to a failure message.
            Assert.Equal("", cv.StatusLineText);

            Calculation thin = Build(cv, 0.6);
            thin.solve(thin.Constr, cv);
            Assert.False(thin.isSuccess);
            Assert.True(thin.K_pr_zap < 0);
            Assert.StartsWith("Конструкция не прошла", cv.StatusLineText);
            Assert.Contains("ПРОЧНОСТЬ НЕ ОБЕСПЕЧЕНА", thin.active_report);
        }

        [Fact]
        public void Set_Snp_SumsTypedTrafficAndScalesWithIt()
        {
            CalculationCommonVariable cv = Cv();
            // Traffic by 18 types, only four of them non-zero here.
            cv.N_1m = new int[18];
            cv.N_1m[2] = 300; cv.N_1m[3] = 200; cv.N_1m[9] = 100; cv.N_1m[17] = 50;
            cv.T_sl = 15; cv.T_rdg = 125; cv.ind_polos = 1; cv.pr_q_int = 1.04;
            double snp = cv.Set_Snp();
            Assert.InRange(snp, 1e5, 1e7);
            // Doubling every count must double the result to six decimals, and all zeros must give
            // exactly 0.
            for (int i = 0; i < 18; i++) cv.N_1m[i] *= 2;
            Assert.Equal(2 * snp, cv.Set_Snp(), 6);
            cv.N_1m = new int[18];
            Assert.Equal(0, cv.Set_Snp());
        }

        [Fact]
        public void Nomograms_HaveTheirEdgesAndMonotony()
        {
            CalculationCommonVariable cv = new CalculationCommonVariable();
            double kv0, kv1, kv2, kvStiff, kvFar;
            // With first argument 0 the result is the second argument itself (0.2); a larger first
            // argument raises it towards but below 1, and a larger second argument raises it too.
            cv.Find_Eob(0, 0.2, out kv0);
            cv.Find_Eob(0.5, 0.2, out kv1);
            cv.Find_Eob(1.0, 0.2, out kv2);
            cv.Find_Eob(1.0, 0.4, out kvStiff);
            cv.Find_Eob(50, 0.2, out kvFar);
            Assert.Equal(0.2, kv0, 9);
            Assert.True(kv0 < kv1 && kv1 < kv2 && kv2 < kvFar && kvFar < 1 && kvFar > 0.95);
            Assert.True(kvStiff > kv2);

            double t1, t2, t3, tFi, t32, t33;
            // Find_tau33 falls as any of its three arguments grows over these points, and
            // Find_tau32 agrees with it to four decimals at (1.89, 4.99, 20).
            cv.Find_tau33(1.5, 10, 12, out t1);
            cv.Find_tau33(2.5, 10, 12, out t2);
            cv.Find_tau33(2.5, 20, 12, out t3);
            cv.Find_tau33(2.5, 10, 30, out tFi);
            Assert.True(t1 > t2 && t2 > t3 && t2 > tFi && tFi > 0);
            cv.Find_tau32(1.89, 4.99, 20, out t32);
            cv.Find_tau33(1.89, 4.99, 20, out t33);
            Assert.Equal(t32, t33, 4);

            double s1, s2, s3, sEdge, sFar;
            // Find_Et falls from 0.35 to 0.7 in its first argument and rises with the second, and
            // it gives equal values at 4 and 10.
            cv.Find_Et(0.35, 20, out s1);
            cv.Find_Et(0.7, 20, out s2);
            cv.Find_Et(0.7, 40, out s3);
            cv.Find_Et(4, 20, out sEdge);
            cv.Find_Et(10, 20, out sFar);
            Assert.True(s1 > s2 && s3 > s2 && sEdge > 0);
            Assert.Equal(sEdge, sFar);
        }

        [Fact]
        public void Set_kW_GivesDesignMoistureOfClayAndSkipsSand()
        {
            CalculationCommonVariable cv = Cv();
            Calculation c = new Calculation();
            // Loam, zone II subzone 2, scheme 1: W_tab 0.63 times (1 + 0.1 * 1.71).
            Assert.Equal(0.63 * 1.171, c.Set_kW(cv, 2, 2, 1, cv.Set_Type_grunt(11), 1, 0, 2), 9);
            // Capillary break (feature 6) lowers it by its delta2.
            Assert.Equal((0.63 - cv.tab_d2W[5, 1]) * 1.171, c.Set_kW(cv, 2, 2, 1, 3, 1, 6, 2), 9);
            // The soil type from code 3 gives exactly 0.
            Assert.Equal(0, c.Set_kW(cv, 2, 2, 1, cv.Set_Type_grunt(3), 1, 0, 2));
        }

        [Fact]
        public void Progib_LetterVariantUsesTheLoadDiameterItself()
        {
            CalculationCommonVariable cv = Cv();
            Calculation plain = Build(cv, 1.0);
            Calculation letter = Build(cv, 1.0);
            // Both constructions are identical, so only progib's last argument differs.
            plain.progib(plain.Constr, cv, false);
            letter.progib(letter.Constr, cv, true);
            Assert.Equal(plain.E_pr, letter.E_pr);
            Assert.True(letter.K_pr > plain.K_pr);
        }

        [Fact]
        public void ExtraSandLayerUnderCatalogConstructionIsCheckedForShearAndRaisedUntilAllPass()
        {
            // Zone II2, category III, 0.95, ΣNp 2.0 million, fine sand with 0 % fines (soil 5).
            CalculationCommonVariable cv = Cv(2e6);
            Calculation c = FromCatalog(cv, 5);
            // Every layer but the soil: the depth at which the extra layer will sit.
            double catalogThickness = c.Constr.Layers.Take(c.Constr.Layers.Count - 1).Sum(l => l.H);
            c.solve(c.Constr, cv);
            CalculationLayer sand = AddExtraLayer(c, cv, 1, 0.10);
            c.solve(c.Constr, cv);

            // Index 1 of these arrays holds the extra layer's check: its depth, and the layer's
            // M_sz and Fis.
            Assert.Equal(catalogThickness, c.Z_gr[1], 9);
            Assert.Equal((sand.M_sz, sand.Fis), (c.c_gr[1], c.fi_st[1]));
            Assert.True(c.T_pr[1] > 0);
            // The reserve is relative: T_pr / T_sd = 1.1 with Ktab_sd = 1.0 gives 0.1.
            Assert.Equal((c.T_pr[1] / c.T_sd[1] - c.Ktab_sd) / c.Ktab_sd, c.K_sd_zap[1], 9);
            Assert.Contains("сдвигу в доп. слое", c.short_report);
            // Index 0, the soil check, fails too.
            Assert.True(c.K_sd_zap[0] < 0);

            // Argument 0 here raises the extra layer itself: H_new ends equal to sand.H, above
            // 0.10.
            c.recomp_h(c.Constr, cv, 0);
            Assert.True(c.isSuccess && c.K_sd_zap[1] >= 0, c.short_report);
            Assert.True(sand.H > 0.10 && c.H_new == sand.H);
            Assert.DoesNotContain("НЕ ОБЕСПЕЧЕНА", c.active_report);
        }

        [Fact]
        public void StoneExtraLayerIsNotCheckedForShearAndRecompIgnoresTheSandMarginLeftBehind()
        {
            // Coarse sand soil under the catalog construction for ΣNp 0.9 million: a medium sand
            // extra layer fails its shear check; the user then switches it to crushed stone.
            CalculationCommonVariable cv = Cv(0.9e6);
            Calculation c = FromCatalog(cv, 1);
            AddExtraLayer(c, cv, 3, 0.20);
            c.solve(c.Constr, cv);
            // Type 3 fails its shear check; it is then replaced by type 5, which gets no shear
            // check.
            Assert.True(c.K_sd_zap[1] < 0);
            AddExtraLayer(c, cv, 5, 0.20);
            c.solve(c.Constr, cv);
            Assert.DoesNotContain("доп. слое", c.short_report);

            // recomp_h runs on a worker thread with a 20-second limit, so a loop that never ends
            // fails the test instead of hanging; after a timeout the thread keeps running.
            Assert.True(Task.Run(() => c.recomp_h(c.Constr, cv, 0)).Wait(TimeSpan.FromSeconds(20)), "recomp_h does not end");
            Assert.True(c.isSuccess);
        }

        [Fact]
        public void Isgib_DenseAsphaltGradeIIWeakensTheBendingCheck()
        {
            // The grade combo stores grade I as code 2 and grade II as code 3.
            CalculationCommonVariable cv = Cv();
            Calculation gradeI = Build(cv, 1.0);
            Calculation gradeII = Build(cv, 1.0);
            gradeII.Constr.Layers[0].Mat = 3;
            // Build computed K_2 before Mat changed, so without this call both variants would keep
            // the same K_2.
            SetRaschParam(gradeII, cv);
            gradeI.solve(gradeI.Constr, cv);
            gradeII.solve(gradeII.Constr, cv);
            Assert.True(gradeII.K_2 < gradeI.K_2);
            Assert.True(gradeII.K_is < gradeI.K_is);
        }

        [Fact]
        public void Recomp_h_RaisesTheLayerAboveTheSubgradeUntilEveryCheckPasses()
        {
            CalculationCommonVariable cv = Cv();
            // 0.85 thins every layer enough that K_pr_zap is negative.
            Calculation c = Build(cv, 0.85);
            c.solve(c.Constr, cv);
            Assert.True(c.K_pr_zap < 0);
            c.recomp_h(c.Constr, cv, 0);
            Assert.True(c.isRecomped && c.isSuccess);
            Assert.True(c.K_pr_zap >= 0 && c.K_is_zap >= 0 && c.K_sd_zap[0] >= 0);
            Assert.True(c.H_new > c.H_old);
            // The raised layer is the one just above the soil (Count - 2), Build's 30 cm
            // gravel-sand layer.
            Assert.Equal(c.H_new, c.Constr.Layers[c.Constr.Layers.Count - 2].H);
        }
    }
}
