/*
 * Checks a layered pavement construction for elastic deflection, for shear in the soil and in an
 * optional extra layer, and for fatigue under bending, then fills report strings with the results.
 * solve runs progib first: progib builds combined moduli from the bottom layer up and stores them
 * in Egr and in each layer, and sdvig and isgib then read those moduli, so the order matters. Each
 * check leaves its margin in a field; solve derives isSuccess from the margins and builds the
 * reports. recomp_h thickens one layer in 0.01 steps and re-solves until the margins are
 * non-negative. Helper methods look up moisture, modulus, cohesion and friction angle through
 * CalculationCommonVariable tables; Nds hands up to seven layers to a native solver, and Set_nodes
 * lists the report points. Layers are told apart by numeric Mat codes: below 1000 for the bending
 * package, below 2000 for H_stab, and the first code at or above 3000, or 2000 for the extra
 * layer, marks the layer checked in shear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;

namespace RoadApp
{
    [Serializable]
    public class Calculation
    {
        
        
        /// <summary>
        /// The construction that solve thins for wear and that Set_k2, Set_nodes and the reports
        /// read; the checks themselves work on their con argument, and recomp_h points this field
        /// at the construction it thickened.
        /// </summary>
        public CalculationConstruction Constr;

        /// <summary>
        /// Set_kW fills w_tab, delta1, delta2, delta3 and w_kt as the parts of the calculated
        /// moisture; delta is also added there but no method here assigns it, so it stays 0 unless
        /// set from outside.
        /// </summary>
        public double w_tab;
        public double delta;
        public double delta1;
        public double delta2;
        public double delta3;
        public double w_kt;
        
        /// <summary>
        /// progib fills this from the bottom layer up, so index 0 ends as the combined modulus at
        /// the top; isgib reads the entry just below the monolithic layers. Seven slots limit the
        /// construction to seven layers.
        /// </summary>
        public double[] Egr = new double[7];// Массив значений модулей упругости по слоям
        /// <summary>
        /// In each two-slot array below, index 0 holds the soil check and index 1 the extra-layer
        /// check, matching the type argument of sdvig.
        /// </summary>
        public double[] tau = new double[2]; // Удельное напряжение на сдвиг от нагрузки
        public double[] T_sd = new double[2]; // Активное напряжение на сдвиг
        public double[] T_pr = new double[2]; // Предельное напряжение на сдвиг
        public double[] kW = new double[2]; // Коэффициент по влажности грунта
        public double[] Es_gr = new double[2]; // Требуемый модуль упругости грунта на сдвиг
        public double[] fi_gr = new double[2]; // Требуемый угол внутр. трения грунта
        public double[] c_gr = new double[2]; // Требуемое удельное сцепление в грунте
        public double[] c_st = new double[2]; // Требуемое удельное сцепление в грунте для расчета на статику
        public double[] E_v_sr = new double[2]; // Ср. взвеш. модуль упругости вышележащих слоев
        public double[] Z_gr = new double[2]; // Глубина границы слоя
        public double[] fi_st = new double[2]; // Угол внутр. трения для расчета на статику
        public double[] ro_v = new double[2]; // Средневесовая плотность верхних слоев
        public double[] kd = new double[2]; // Коэффициент dопускаемости
        public double[] K_sd = new double[2]; // Расчетный кoэффициент на сдвиг
        public double[] K_sd_zap = new double[2]; // Запас по сдвигу
        /// <summary>
        /// Read in progib from cv.tab_c at the 1-based index cv.Rasch_nagr_os and subtracted from
        /// log10(SNp).
        /// </summary>
        public double c_e; // Коэффициент ползучести
        /// <summary>
        /// K_pr and K_pr_zap come from progib; Ktab_pr is only read here, and a negative K_pr_zap
        /// marks failure.
        /// </summary>
        public double E_pr, K_pr, Ktab_pr, K_pr_zap; // Расчет на прогиб
        /// <summary>
        /// Chooses the branch in progib: true keeps cv.D and scales the requirement by √(P/0.6);
        /// false widens D by √1.333 and uses a factor of 1.
        /// </summary>
        public bool is_letter_progib;
        /// <summary>
        /// The required shear ratio, used by both shear checks; like Ktab_pr and Ktab_is it is read
        /// in this class but never assigned.
        /// </summary>
        public double Ktab_sd; // Ограничения по сдвигам

        /// <summary>
        /// isgib sets E_v and H_v as the thickness-weighted Et and the total thickness of the
        /// leading layers with code below 1000, and E_n as the Egr just under them.
        /// </summary>
        public double E_n, E_v, H_v; // Расчет на растяжение при изгибе
        /// <summary>
        /// k_v, K_2 and t are read in isgib but never assigned in this class; they keep their
        /// default 0 unless set from outside.
        /// </summary>
        public double S_r,S_r0,k_v; 
        public double R_n,R_0,K_1,K_2;
        public double t;
        public double K_is,Ktab_is,M,Alfa;
        public double K_is_zap;
        /// <summary>
        /// Number of leading layers with code below 1000, which is also the index of the first
        /// layer under them; Set_nodes uses it.
        /// </summary>
        public int num_ab;
        public double K_rasr;

        public double E_treb;
        public double H_stab;
        public double D3_W;

        /// <summary>
        /// R and Z are the r and z coordinates handed to the native solver in Nds; FH, FE and FNU
        /// hold layer H, scaled Es and Nu in reversed layer order.
        /// </summary>
        public float R, Z; // Расчет методом пластин
        public int Nmedia;
        public float[] FH = new float[7];
        public float[] FE = new float[7];
        public float[] FNU = new float[7];
        /// <summary>
        /// Settings passed straight to the native solver; the constructor sets abserr, relerr, eps,
        /// shag, maxdl and pnorm, while adl and Pint start at 0.
        /// </summary>
        public float adl, Pint, abserr, relerr, eps, shag, maxdl, pnorm;
        /// <summary>
        /// Outputs of the last Nds call; Sz, Trz, Sr and Stet are divided by 1,000,000 after the
        /// call, the displacements and strains are not.
        /// </summary>
        public float Uz, Ur, Sz, Trz, Sr, Stet, Er, Erz, Ez, Etet;
        /// <summary>
        /// Set_nodes fills this with seven entries for 5 to 7 layers, with null where the layout
        /// has no point for that slot.
        /// </summary>
        public List<node> Nodes = new List<node>();

        /// <summary>
        /// Values below 5, together with IsAdditionalLayer, turn on the second shear check; in it
        /// Set_kd turns 1 or 2 into 4.5, 3 or 4 into 4, and anything else into 1.0.
        /// </summary>
        public int Ad_type_add_layer;
        /// <summary>
        /// Used in isgib as R_n = R_0·K_1·K_2·(1 − Vr·t); with the default 0.1 and t = 1.71 the
        /// last factor is 0.829.
        /// </summary>
        public double Vr = 0.1; // Коэфф вариации
        /// <summary>
        /// recomp_h records the thickness of the layer it adjusts before and after its loops.
        /// </summary>
        public double H_old, H_new;

        // Узлы для вывода в отчет (по КТ)
        public double[,] Nds_result = new double[7, 8];
        /// <summary>
        /// Seven rows, one per point name M0–M6, and eight columns, one per parameter name below,
        /// here, in Nds_result and in Nds_result_text.
        /// </summary>
        public double[,] Nds_result_full = new double[7, 8];
        public string[,] Nds_result_text = new string[7, 8];
        public string[] Nds_names_parameters = new string[] { "u_z", "u_r", "σ_z", "ε_z", "σ_r", "ε_r", "τ_rz", "ε_rz" };
        public string[] Nds_names_point = new string[] { "M0", "M1", "M2", "M3", "M4", "M5", "M6" };
        // -----------------------

        public bool isRecomped = false;
        /// <summary>
        /// x_sd is Z_gr/D and y_sd is E_v_sr/Es_gr, the ratios that choose and index the shear
        /// table; ys is the running sum of Esd·H.
        /// </summary>
        public double[] x_sd = new double[2];
        public double[] y_sd = new double[2];
        public double[] ys = new double[2];
        /// <summary>
        /// x_is = H_v/D and y_is = E_v/E_n, the arguments to cv.Find_Et in isgib.
        /// </summary>
        public double x_is, y_is;

        /// <summary>
        /// generateFullReport rebuilds both strings on each solve: short_report holds only the
        /// margins, active_report the full breakdown.
        /// </summary>
        public string active_report = "";
        public string short_report = "";
        /// <summary>
        /// Set by solve: true only when every margin it checks is zero or above.
        /// </summary>
        public bool isSuccess = false;

        /// <summary>
        /// Report point: the constructor sets only Z and R, and the ten result fields keep 0 until
        /// assigned.
        /// </summary>
        [Serializable]
        public class node
        {
            public double Z, R;
            public double Uz;
            public double Ur;
            public double Sz;
            public double Sr;
            public double Trz;
            public double Stet;
            public double Er, Ez, Erz, Etet;
            public node(double z, double r)
            {
                Z = z; R = r;
            }
        }

        /// <summary>
        /// Native entry with the C calling convention: every input goes by reference, including all
        /// seven E, Nu and H slots whether or not a layer fills them, and the ten results come back
        /// through out parameters.
        /// </summary>
        [DllImport("Multi_space_static.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nds_solve_(ref float r, ref float z, ref float E_1, ref float E_2, ref float E_3, ref float E_4, ref float E_5, ref float E_6, ref float E_7, ref float Nu_1, ref float Nu_2, ref float Nu_3, ref float Nu_4, ref float Nu_5, ref float Nu_6, ref float Nu_7, ref float H_1, ref float H_2, ref float H_3, ref float H_4, ref float H_5, ref float H_6, ref float H_7, ref float adl, ref float Pint, ref float abserr, ref float relerr, ref float eps, ref float shag, ref float maxdl, ref float pnorm, out float Res_Uz, out float Res_Ur, out float Res_Sz, out float Res_Trz, out float Res_Sr, out float Res_Stet, out float Er, out float Erz, out float Ez, out float Etet, ref int nmedia);


        /// <summary>
        /// Starts from an empty construction and sets the native solver tolerances and limits; all
        /// results start at zero.
        /// </summary>
        public Calculation()
        {
            Constr = new CalculationConstruction();
            abserr = 0.0001f;relerr = 0.00001f;eps = 0.001f;shag = 10;maxdl = 1500;pnorm = 10000;
            Uz = 0; Ur = 0; Sz = 0;             Trz = 0;Sr = 0;Stet = 0;Er = 0;Erz = 0;Ez = 0;Etet = 0;
        }

        /// <summary>
        /// Builds the report points. It reads Z_gr[0] from sdvig and H_v and num_ab from isgib, so
        /// solve must run first. It starts from an empty list, and for 5, 6 or 7 layers it always
        /// adds seven entries. Null placeholders keep each position aligned with Nds_names_point
        /// M0..M6. Any other layer count gives four entries.
        /// </summary>
        public void Set_nodes()
        {
            double z, r;
            // h moves the first point 1 mm off Z_gr[0]; with Z_gr[0] = 0.60 it sits at z = 0.599.
            double h = 0.001;
            Nodes.Clear();
            z = Z_gr[0] - h;
            r = 0;
            Nodes.Add(new node(z, r));
            // The distance from the bottom of the leading monolithic layers down to the soil
            // boundary found by sdvig, e.g. 0.60 − 0.12 = 0.48.
            z = Z_gr[0] - H_v;
            r = 0;
            Nodes.Add(new node(z, r));
            // The layer count decides the middle three entries; counts other than 5, 6 and 7 add
            // nothing here.
            switch (Constr.Layers.Count)
            {
                case 7:
                    // A further Layers[num_ab].H lower, which is the bottom of the first layer
                    // after the monolithic ones.
                    z = Z_gr[0] - H_v - Constr.Layers[num_ab].H;
                    r = 0;
                    Nodes.Add(new node(z, r));
                    // Layers[5].H at r = 0 and then r = 0.7 gives two points on one level, one on
                    // the axis and one off it.
                    z = Constr.Layers[5].H;
                    r = 0;
                    Nodes.Add(new node(z, r));
                    z = Constr.Layers[5].H;
                    r = 0.7;
                    Nodes.Add(new node(z, r));
                    break;
                case 6:
                    // With an extra layer the third slot stays null and the pair of points uses
                    // Layers[4].H; without one only the on-axis point at Layers[4].H is added and
                    // the next two slots are null.
                    if (Constr.IsAdditionalLayer)
                    {
                        Nodes.Add(null);
                        z = Constr.Layers[4].H;
                        r = 0;
                        Nodes.Add(new node(z, r));
                        z = Constr.Layers[4].H;
                        r = 0.7;
                        Nodes.Add(new node(z, r));
                    }
                    else
                    {
                        z = Constr.Layers[4].H;
                        r = 0;
                        Nodes.Add(new node(z, r));
                        Nodes.Add(null);
                        Nodes.Add(null);
                    }
                    break;
                case 5:
                    // Five layers leave all three middle slots null.
                    Nodes.Add(null);
                    Nodes.Add(null);
                    Nodes.Add(null);
                    break;
            }
            // The last two points lie at z = 0, on the axis and 0.7 off it.
            z = 0;
            r = 0;
            Nodes.Add(new node(z, r));
            z = 0;r = 0.7;
            Nodes.Add(new node(z, r));
        }

        /// <summary>
        /// Returns the same four fixed lines on every call; it reads no result field.
        /// </summary>
        public string TextSolver
        {
            get
            {
                string s = "";
                s += "Расчет на  прогиб\n";
                s += "Расчет на изгиб \n";
                s += "Расчет на сдвиг \n";
                s += "Расчет прошел успешно!";
                return s;
            }
        }

        /// <summary>
        /// Deflection check. Working upward from the bottom layer, each layer's combined modulus
        /// comes from cv.Find_Eob using the ratio of the combined modulus below it to its own Es
        /// and its thickness over d, and is stored both in Egr and in that layer's Egr. The top
        /// value Egr[0] is then compared with the required E_pr.
        /// </summary>
        public void progib(CalculationConstruction con, CalculationCommonVariable cv, bool is_letter_progib)
        {
            double d, kv, gamma;
            // The parameter decides the branch; solve passes the field of the same name. Example:
            // P = 0.6 gives gamma 1; D = 0.37 without the flag gives d ≈ 0.37·1.1546 ≈ 0.427.
            if (is_letter_progib)
            {
                d = cv.D;
                gamma = Math.Pow(((cv.P) / 0.6), 0.5);
            }
            else
            {
                d = cv.D * (Math.Pow(1.333, 0.5));
                gamma = 1;
            }

            // end is the bottom layer, which starts with its own Es because there is nothing below
            // it to combine with.
            int end = con.Layers.Count - 1;

            Egr[end] = con.Layers[end].Es; // Первоначальное присвоение модулей
            con.Layers[end].Egr = Egr[end];

            double t_ = 0, hd_ = 0;

            // i = 0 handles layer end − 1 and the last pass handles layer 0, so each layer sees
            // the already combined modulus of everything beneath it.
            for (int i = 0; i < con.Layers.Count - 1; i++)
            {
                // Example: a combined modulus of 100 below and Es 400 give t_ = 0.25; H 0.3 and d
                // 0.427 give hd_ ≈ 0.70; the table value kv then sets this layer's Egr to kv·400.
                t_ = Egr[end - i] / con.Layers[end - 1 - i].Es;
                hd_ = con.Layers[end - 1 - i].H / d;
                cv.Find_Eob(hd_, t_, out kv);
                Egr[end - 1 - i] = kv * con.Layers[end - 1 - i].Es;
                con.Layers[end - 1 - i].Egr = Egr[end - 1 - i];
            }
            c_e = cv.tab_c[cv.Rasch_nagr_os - 1];
            // Example: SNp = 1,000,000 and c_e = 3.55 give 98.65·(6 − 3.55) ≈ 241.7 with gamma =
            // 1.
            E_pr = gamma * 98.65 * ((Math.Log10(cv.SNp)) - c_e);
            K_pr = Egr[0] / E_pr;
            // Relative margin over the required ratio: K_pr = 1.2 against Ktab_pr = 1.0 gives 0.2,
            // printed as 20.0 % in the report; negative means failure.
            K_pr_zap = (K_pr - Ktab_pr) / Ktab_pr;
            // Only failure writes the status line; nothing here clears a message from an earlier
            // run.
            if (K_pr_zap < 0)
            {
                cv.StatusLineText = "Конструкция не прошла по критерию упругого прогиба";
            }
        }

        /// <summary>
        /// Shear check at the first layer whose code reaches (3 − type)·1000, i.e. 3000 for type 0
        /// and 2000 for type 1. The layers above it are averaged by thickness, the depth and
        /// modulus ratios pick a value from one of two cv tables, and a limit built from cohesion
        /// and overburden is compared with P times that value. Layer Egr must already be set by
        /// progib.
        /// </summary>
        public void sdvig(CalculationConstruction con, CalculationCommonVariable cv, int type)
        {
            // The sums for this type are reset because the loop below adds onto them.
            int k = 0;
            ys[type] = 0;
            Z_gr[type] = 0;
            ro_v[type] = 0;

            // kd multiplies cohesion in T_pr; the soil check always uses 1.0.
            if (type == 0)
            {
                kd[type] = 1.0;
            }
            else
            {
                if (Ad_type_add_layer > 4)
                {
                    kd[type] = 1.0;
                }
                else
                {
                    kd[type] = Set_kd(Ad_type_add_layer);
                }
            }

            // Needs at least one layer before the threshold and one reaching it: with none before,
            // Z_gr stays 0 and the averages below divide by zero, giving NaN; with none reaching
            // it, k runs past the last layer.
            while (con.Layers[k].Mat < (3 - type) * 1000)
            {
                ro_v[type] += con.Layers[k].Ro * con.Layers[k].H;
                ys[type] += con.Layers[k].Esd * con.Layers[k].H;
                Z_gr[type] += con.Layers[k].H;
                k++;
            }
            // Thickness-weighted means: layers of 0.1 at Esd 2000 and 0.3 at Esd 400 give (200 +
            // 120) / 0.4 = 800.
            E_v_sr[type] = ys[type] / Z_gr[type];
            ro_v[type] = ro_v[type] / Z_gr[type];
            // Layer k is the checked layer: its combined modulus from progib and its strength
            // values are read.
            Es_gr[type] = con.Layers[k].Egr;
            fi_gr[type] = con.Layers[k].Fid;
            c_gr[type] = con.Layers[k].M_sz;
            fi_st[type] = con.Layers[k].Fis;
            c_st[type] = con.Layers[k].M_st;
            y_sd[type] = E_v_sr[type] / Es_gr[type];
            x_sd[type] = Z_gr[type] / cv.D;
            // Example: E_v_sr 300 over Es_gr 100 gives y = 3, and Z_gr 0.6 over D 0.37 gives x ≈
            // 1.62, so Find_tau32 is used; y of 5 or more, or x of 1.9 or more, switches to
            // Find_tau33.
            if ((y_sd[type] < 5) && (x_sd[type] < 1.9))
            {
                cv.Find_tau32(x_sd[type], y_sd[type], fi_gr[type], out tau[type]);
            }
            else
            {
                cv.Find_tau33(x_sd[type], y_sd[type], fi_gr[type], out tau[type]);
            }
            
            // Example: P = 0.6 and tau = 0.02 give T_sd = 0.012.
            T_sd[type] = cv.P * tau[type] ;
            // Cohesion comes from c_gr and the angle, in degrees, from fi_st. Example: kd 1, c
            // 0.004, ro_v 2000, Z_gr 0.6 and 30° give 0.004 + 0.012·0.577 ≈ 0.0109.
            T_pr[type] = kd[type] * c_gr[type] + 0.00001 * ro_v[type] * Z_gr[type] * Math.Tan(Math.PI * fi_st[type] / 180);
            // A zero tau or P makes T_sd zero and K_sd infinite.
            K_sd[type] = (T_pr[type] / T_sd[type]);
            K_sd_zap[type] = (K_sd[type] - Ktab_sd) / Ktab_sd;
            if (K_sd_zap[type] < 0)
            {
                cv.StatusLineText = "Конструкция не прошла по критерию сдвигоустойчивости грунта/доп. слоя";

            }
        }

        /// <summary>
        /// Bending fatigue check for the leading layers with code below 1000: their
        /// thickness-weighted Et and total thickness, set against the combined modulus just below
        /// them, give a unit stress from cv.Find_Et. That stress is scaled by k_v and P and
        /// compared with a strength reduced for repetitions, K_2 and variation; R_0, M and Alfa
        /// come from the lowest of those layers.
        /// </summary>
        public void isgib(CalculationConstruction con, CalculationCommonVariable cv)
        {
            int k = 0;
            E_v = 0;
            H_v = 0;

            // Needs the top layer to have a code below 1000; otherwise H_v stays 0 and k − 1 below
            // is −1.
            while (con.Layers[k].Mat < 1000)
            {
                E_v += con.Layers[k].Et * con.Layers[k].H;
                H_v += con.Layers[k].H;
                k++;
            }
            num_ab = k;
            E_v = E_v / H_v;
            // The combined modulus at the top of the first layer under the package, written by
            // progib.
            E_n = Egr[k];
            x_is = H_v / cv.D;
            y_is = E_v / E_n;
            cv.Find_Et(x_is, y_is, out S_r0);
            S_r = k_v * cv.P *  S_r0;
            R_0 = con.Layers[k - 1].R0;
            M = con.Layers[k - 1].M;
            Alfa = con.Layers[k - 1].Alfa;
            // Repetition factor Alfa / SNp^(1/M). Example: Alfa 7.1, M 5 and SNp 1,000,000 give
            // 1,000,000^0.2 ≈ 15.85 and K_1 ≈ 0.448.
            K_1 = Alfa / (Math.Pow(cv.SNp, 1 / M));
            R_n = R_0 * K_1 * K_2 * (1 - Vr * t);
            K_is = R_n / S_r;
            // Same relative margin form as progib; negative means failure.
            K_is_zap = (K_is - Ktab_is) / Ktab_is;
            if (K_is_zap < 0)
            {
                cv.StatusLineText = "Конструкция не прошла по критерию усталостной прочности при изгибе монолитных слоев";
            }
        }

        /// <summary>
        /// Hands the construction to the native solver for one point (R, Z) and keeps the ten
        /// results in fields. Layer i goes into slot num_lay − 1 − i, so with six layers the top
        /// layer lands in slot 5 and the bottom one in slot 0. Es is multiplied by 1,000,000 on the
        /// way in and the four stresses divided by the same amount on the way out: 3000 goes in as
        /// 3e9, and a returned Sz of 450000 becomes 0.45.
        /// </summary>
        public void Nds(CalculationConstruction con)
        {
            int num_lay = con.Layers.Count;
            // The arrays hold seven slots; with fewer layers the higher slots keep whatever an
            // earlier call left, zero at first.
            for (int i = 0; i < num_lay; i++)
            {
                FE[num_lay - i - 1] = (float)con.Layers[i].Es * 1000000f;
                FNU[num_lay - i - 1] = (float)con.Layers[i].Nu;
                FH[num_lay - i - 1] = (float)con.Layers[i].H;
            }
            // Nmedia is passed as it stands; nothing in this class sets it.
            nds_solve_(ref R, ref Z, ref FE[0], ref FE[1], ref FE[2], ref FE[3], ref FE[4], ref FE[5], ref FE[6], ref FNU[0], ref FNU[1], ref FNU[2], ref FNU[3], ref FNU[4], ref FNU[5], ref FNU[6], ref FH[0], ref FH[1], ref FH[2], ref FH[3], ref FH[4], ref FH[5], ref FH[6], ref adl, ref Pint, ref abserr, ref relerr, ref eps, ref shag, ref maxdl, ref pnorm, out Uz, out Ur, out Sz, out Trz, out Sr, out Stet, out Er, out Erz, out Ez, out Etet, ref Nmedia);
            Sz = Sz / 1000000;
            Trz = Trz / 1000000;
            Sr = Sr / 1000000;
            Stet = Stet / 1000000;
        }

        /// <summary>
        /// Total thickness of the leading layers with code below 2000. It only returns the sum;
        /// Set_kW reads the H_stab field, which this method does not assign.
        /// </summary>
        public double Set_H_stab(CalculationConstruction con)
        {
            double h = 0;
            int k = 0;
            // Stops at the first layer with code 2000 or above; layers under it are not counted
            // even if their codes are lower.
            while (con.Layers[k].Mat < 2000)
            {
                h += con.Layers[k].H;
                k++;
            }
            return h;
        }

        /// <summary>
        /// Calculated soil moisture: a table value chosen by zone, subzone, zone_uvl and soil type,
        /// plus the delta corrections, raised by the variation term and reduced by delta3. Each
        /// part is kept in a field for later reading.
        /// </summary>
        public double Set_kW(CalculationCommonVariable cv, int d_klim_zone, int pod_zone, int zone_uvl, int type_grunt, int type_relief, int konstr_os, int k_nad)
        {
            double w_calc = 0;
            // Type 0 returns 0 at once and leaves the part fields as they were.
            if (type_grunt == 0)
            {
                return (0);
            }
            else
            {
                double[,] tab_W = new double[3, 4];
                // Zone and subzone form one key, e.g. zone 2, subzone 3 gives 23 and tab_W_23; an
                // unlisted key leaves the zero-filled 3×4 array, so w_tab becomes 0.
                switch ((d_klim_zone * 10) + pod_zone)
                {
                    case 11:
                        tab_W = cv.tab_W_11;
                        break;
                    case 12:
                        tab_W = cv.tab_W_12;
                        break;
                    case 13:
                        tab_W = cv.tab_W_13;
                        break;
                    case 21:
                        tab_W = cv.tab_W_21;
                        break;
                    case 22:
                        tab_W = cv.tab_W_22;
                        break;
                    case 23:
                        tab_W = cv.tab_W_23;
                        break;
                    case 24:
                        tab_W = cv.tab_W_24;
                        break;
                    case 25:
                        tab_W = cv.tab_W_25;
                        break;
                    case 26:
                        tab_W = cv.tab_W_26;
                        break;
                    case 31:
                        tab_W = cv.tab_W_31;
                        break;
                    case 32:
                        tab_W = cv.tab_W_32;
                        break;
                    case 33:
                        tab_W = cv.tab_W_33;
                        break;
                    case 40:
                        tab_W = cv.tab_W_40;
                        break;
                    case 50:
                        tab_W = cv.tab_W_50;
                        break;
                }
                // zone_uvl and type_grunt are a 1-based row and column.
                w_tab = tab_W[zone_uvl - 1, type_grunt - 1];
                w_kt = cv.Set_K_n_o(k_nad);
                // Below 0.75 the delta3 correction is dropped; from 0.75 up it comes from
                // cv.Find_D3_W through Set_D3.
                if (H_stab < 0.75)
                {
                    D3_W = 0;
                    delta3 = 0;
                }
                else
                {
                    D3_W = Set_D3(cv, w_tab);
                    delta3 = D3_W;
                }
                delta1 = cv.tab_d1W[type_relief - 1];
                // delta2 is 0 with konstr_os 0, with konstr_os below 6 when zone_uvl is not 1, and
                // with konstr_os 8 when it is 1; otherwise it is read at row konstr_os − 1 and
                // column d_klim_zone − 1.
                if (konstr_os == 0)
                {
                    delta2 = 0;
                }
                else
                {
                    if (((zone_uvl != 1) && (konstr_os < 6))||((zone_uvl == 1) && (konstr_os == 8)))
                    {
                        delta2 = 0;
                    }
                    else
                    {
                        delta2 = cv.tab_d2W[konstr_os - 1, d_klim_zone - 1];
                    }
                    
                }
                // Example: w_tab 0.60, delta 0, delta1 0.03, delta2 0, Variaz 0.1, w_kt 1.71 and
                // delta3 0.02 give 0.63·1.171 − 0.02 ≈ 0.718.
                w_calc = (w_tab + delta + delta1 - delta2) * (1 + cv.Variaz * w_kt) - delta3;
                return (w_calc);
            }
        }

        /// <summary>
        /// Looks up delta3 from the H_stab field and the table moisture w.
        /// </summary>
        public double Set_D3(CalculationCommonVariable cv, double w)
        {
            double d3=0;
            cv.Find_D3_W(H_stab, w, out d3);
            return d3;
        }

        /// <summary>
        /// Soil modulus by soil code: codes 1–7 and 10 are fixed values, codes 8, 9 and 11–13 are
        /// looked up from kw in cv.Find_E_gr tables 2, 3 and 4–6; any other code returns 0.
        /// </summary>
        public double Set_E_gr(CalculationCommonVariable cv, double kw, int grunt)
        {
            double e_gr = 0;

            switch (grunt)
            {
                #region песок
                case 1:
                    e_gr = 130;
                    break;
                case 2:
                    e_gr = 130;
                    break;
                case 3:
                    e_gr = 120;
                    break;
                case 4:
                    e_gr = 120;
                    break;
                case 5:
                    e_gr = 100;
                    break;
                case 6:
                    e_gr = 100;
                    break;
                case 7:
                    e_gr = 100;
                    break;
                #endregion
                #region супесь
                case 8:
                    e_gr = cv.Find_E_gr(kw,2);
                    break;
                case 9:
                    e_gr = cv.Find_E_gr(kw, 3);
                    break;
                case 10:
                    e_gr = 65;
                    break;
                #endregion
                #region глина
                case 11:
                    e_gr = cv.Find_E_gr(kw, 4);
                    break;
                case 12:
                    e_gr = cv.Find_E_gr(kw, 5);
                    break;
                case 13:
                    e_gr = cv.Find_E_gr(kw, 6);
                    break;
                #endregion
            }
            return (e_gr);
        }

        /// <summary>
        /// Cohesion by soil code: codes 1–7 pass snp and the code itself to Find_c_pesok, while
        /// codes 8–10 and 11–13 pass kw and snp to Find_c_supes or Find_c_glina, so the argument
        /// order differs between groups; other codes return 0.
        /// </summary>
        public double Set_c_gr(CalculationCommonVariable cv, double kw, int grunt, double snp)
        {
            double c = 0;
            switch (grunt)
            {
                #region песок
                case 1:
                    c = cv.Find_c_pesok(snp, grunt);
                    break;
                case 2:
                    c = cv.Find_c_pesok(snp, grunt);
                    break;
                case 3:
                    c = cv.Find_c_pesok(snp, grunt);
                    break;
                case 4:
                    c = cv.Find_c_pesok(snp, grunt);
                    break;
                case 5:
                    c = cv.Find_c_pesok(snp, grunt);
                    break;
                case 6:
                    c = cv.Find_c_pesok(snp, grunt);
                    break;
                case 7:
                    c = cv.Find_c_pesok(snp, grunt); 
                    break;
                #endregion
                #region супесь
                case 8:
                    c = cv.Find_c_supes(kw, snp);
                    break;
                case 9:
                    c = cv.Find_c_supes(kw, snp);
                    break;
                case 10:
                    c = cv.Find_c_supes(kw, snp);
                    break;
                #endregion
                #region глина
                case 11:
                    c = cv.Find_c_glina(kw, snp);
                    break;
                case 12:
                    c = cv.Find_c_glina(kw, snp);
                    break;
                case 13:
                    c = cv.Find_c_glina(kw, snp);
                    break;
                #endregion
            }
            return (c);
        }

        /// <summary>
        /// Friction angle with the same grouping and argument order as Set_c_gr; other codes return
        /// 0.
        /// </summary>
        public double Set_fi_gr(CalculationCommonVariable cv, double kw, int grunt, double snp)
        {
            double fi = 0;
            switch (grunt)
            {
                #region песок
                case 1:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                case 2:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                case 3:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                case 4:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                case 5:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                case 6:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                case 7:
                    fi = cv.Find_fi_pesok(snp, grunt);
                    break;
                #endregion
                #region супесь
                case 8:
                    fi = cv.Find_fi_supes(kw, snp);
                    break;
                case 9:
                    fi = cv.Find_fi_supes(kw, snp);
                    break;
                case 10:
                    fi = cv.Find_fi_supes(kw, snp);
                    break;
                #endregion
                #region глина
                case 11:
                    fi = cv.Find_fi_glina(kw, snp);
                    break;
                case 12:
                    fi = cv.Find_fi_glina(kw, snp);
                    break;
                case 13:
                    fi = cv.Find_fi_glina(kw, snp);
                    break;
                    #endregion
            }
            return (fi);
        }

        /// <summary>
        /// Thickness-weighted mean of cv.tab_k2 over every layer of Constr with code below 1000,
        /// wherever it lies, using the code as a 1-based index. Example: 0.05 at 0.9 and 0.07 at
        /// 0.8 give 0.101 / 0.12 ≈ 0.842. With no such layer S_hi is 0 and the result is NaN.
        /// </summary>
        public double Set_k2(CalculationCommonVariable cv)
        {
            double k2 = 0;
            double S_hi = 0;
            foreach (CalculationLayer lay in Constr.Layers)
            {
                if (lay.Mat < 1000)
                {
                    S_hi += lay.H;
                    k2 += lay.H * cv.tab_k2[lay.Mat - 1];
                }
            }
            k2 /= S_hi;
            return (k2);
        }

        /// <summary>
        /// Codes 1–2 give 4.5, 3–4 give 4, 5–7 give 3, anything else 1.0.
        /// </summary>
        public double Set_kd(int grunt)
        {
            double k_d = 1.0;
            switch (grunt)
            {
                case 1:
                    k_d = 4.5;
                    break;
                case 2:
                    k_d = 4.5;
                    break;
                case 3:
                    k_d = 4;
                    break;
                case 4:
                    k_d = 4;
                    break;
                case 5:
                    k_d = 3;
                    break;
                case 6:
                    k_d = 3;
                    break;
                case 7:
                    k_d = 3;
                    break;
              default:
                    k_d = 1.0;
                    break;
            }
            return (k_d);
        }

        /// <summary>
        /// Runs all checks on con in dependency order, then sets isSuccess and the reports; progib
        /// must come first because sdvig and isgib read the combined moduli it writes. With
        /// cv.Iznos set and SNp of 3,000,000 or more, Constr.Layers[0] is made 0.02 thinner for the
        /// run and restored after the report; the checks read con, so this counts only when con and
        /// Constr share the same layers.
        /// </summary>
        public void solve(CalculationConstruction con, CalculationCommonVariable cv)
        {
            if (cv.Iznos)
            {
                if (cv.SNp >= 3000000)
                {
                    Constr.Layers[0].H -= 0.02;
                }
            }
            progib(con, cv, is_letter_progib);
            sdvig(con, cv, 0); // Расчет грунта
            // The extra-layer shear check and its margin count only for extra-layer types below 5.
            // The same condition is repeated for isSuccess, for the report and in recomp_h.
            if ((Constr.IsAdditionalLayer) && (Ad_type_add_layer < 5))
            {
                sdvig(con, cv, 1);
            }
            // isgib depends only on progib, not on the shear checks.
            isgib(con, cv);


            if ((Constr.IsAdditionalLayer) && (Ad_type_add_layer < 5))
            {
                isSuccess = (K_pr_zap >= 0) && (K_is_zap >= 0) && (K_sd_zap[0] >= 0) && (K_sd_zap[1] >= 0);
            }
            else
            {
                isSuccess = (K_pr_zap >= 0) && (K_is_zap >= 0) && (K_sd_zap[0] >= 0);
            }

            // The report is built while the top layer is still thinned.
            generateFullReport(cv);
            // Restores the 0.02 under the same test, so the layer is back at its input thickness
            // once the report exists.
            if (cv.Iznos)
            {
                if (cv.SNp >= 3000000)
                {
                    Constr.Layers[0].H += 0.02;
                }
            }
        }

        /// <summary>
        /// Thickens one layer in 0.01 steps, re-running solve after each step, until the
        /// deflection, soil shear, extra-layer shear (when enabled) and bending margins each reach
        /// zero, in that order. The margins come from the previous solve; if none has run they are
        /// 0 and no step is taken. There is no step limit.
        /// </summary>
        public void recomp_h(CalculationConstruction con, CalculationCommonVariable cv, int type)// type = 0 - для асфальта type = 1 - для доп. слоя
        {
            CalculationConstruction con_r = con;
            // type 0 picks the second layer from the bottom and type 1 the third: with six layers,
            // index 4 or 3.
            int num = con_r.Layers.Count - 2 - type;
            H_old = con_r.Layers[num].H;

            while (K_pr_zap < 0)
            {
                // Each loop tests only its own margin; solve recomputes all of them, so the next
                // loop starts from current values.
                con_r.Layers[num].H += 1d/100;
                solve(con_r, cv);
            }
            
            while (K_sd_zap[0] < 0)
            { 
                con_r.Layers[num].H += 1d / 100;
                solve(con_r, cv);
            }
            if ((con_r.IsAdditionalLayer) && (Ad_type_add_layer < 5))
            {
                while (K_sd_zap[1] < 0)
                {
                    con_r.Layers[num].H += 1d / 100;
                    solve(con_r, cv);
                }
            }
            while (K_is_zap < 0)
            { 
                con_r.Layers[num].H += 1d / 100;
                solve(con_r, cv);
            }
            // Example: H_old 0.20 after seven steps gives H_new ≈ 0.27, with float rounding from
            // repeated addition.
            H_new = con_r.Layers[num].H;
            isRecomped = true;
            // Constr now refers to the adjusted construction, so later reports and Set_nodes read
            // it.
            Constr = con_r;
        }

        /// <summary>
        /// Rebuilds short_report and active_report from the fields left by the last checks. Margins
        /// print as percentages with one decimal, e.g. 0.2345 becomes 23.5 %, in the current
        /// culture's number format; the extra-layer blocks appear only under the same condition
        /// solve uses.
        /// </summary>
        public void generateFullReport(CalculationCommonVariable cv)
        {
            // P is printed with default ToString formatting in three places.
            string s = cv.P.ToString();
            string short_rep = "Коэффициент запаса по упругому прогибу: " + String.Format("{0:f3}", K_pr_zap) + "\n";
            short_rep += "Коэффициент запаса по изгибу: " + String.Format("{0:f3}", K_is_zap) + "\n";
            short_rep += "Коэффициент запаса по сдвигу в грунте: " + String.Format("{0:f3}", K_sd_zap[0]) + "\n";
            if ((Constr.IsAdditionalLayer) && (Ad_type_add_layer < 5)) short_rep += "Коэффициент запаса по сдвигу в доп. слое: " + String.Format("{0:f3}", K_sd_zap[1]) + "\n";
            short_report = short_rep;
            active_report = String.Empty;
            active_report += "Основные расчетные параметры: \n";
            active_report += "============================\n";
            active_report += cv.commonText;
            active_report += "\n";
            active_report += "-------------------------------------------\n";
            active_report += "\n";
            active_report += "       Расчет на упругий прогиб: \n";
            active_report += "       ======================== \n";
            active_report += "Минимальный требуемый общий модуль упругости конструкции " + String.Format("{0:f0}", E_pr) + " МПа \n";
            active_report += "Массив расчетных общих модулей упругости, приведенных к границам конструкции, МПа: \n";
            // One modulus line per layer of Constr, read from Egr.
            for (int i = 0; i < Constr.Layers.Count; i++)
            {
                active_report += "    " + String.Format("{0:f0}", Egr[i]) + " \n";
            }
            active_report += "Требуемый коэффициент предельной прочности при прогибе: " + String.Format("{0:f2}", Ktab_pr) + "" + "\n";
            active_report += "Расчетный коэффициент:                                  " + String.Format("{0:f3}", K_pr) + "" + "\n";
            active_report += "Коэффициент запаса прочности при прогибе:               " + String.Format("{0:f1}", K_pr_zap * 100) + " %" + "\n";
            if (K_pr_zap < 0) { active_report += "ПРОЧНОСТЬ НЕ ОБЕСПЕЧЕНА" + "\n"; }
            else { active_report += "Прочность обеспечена!" + "\n" + "\n"; }
            active_report += "-------------------------------------------\n";

            active_report += "\n";
            active_report += "       Расчет на усталостное разрушение при изгибе: \n";
            active_report += "       =========================================== \n";
            active_report += "Растягивающее напряжение от единичной нагрузки " + String.Format("{0:f4}", S_r0) + " МПа \n";
            active_report += "Давление в области контакта колеса с покрытием: " + s + " МПа \n";
            active_report += "Коэффициент, учитывающий особенности НДС под спаренным баллоном: " + String.Format("{0:f2}", k_v) + "" + "\n";
            active_report += "Расчетное растягивающее напряжение: " + String.Format("{0:f4}", S_r) + " МПа" + "\n";
            active_report += "Предельное сопротивление растяжению при изгибе: " + String.Format("{0:f2}", R_0) + " МПа" + "\n";
            active_report += "Коэффициент учета усталостных явлений k1: " + String.Format("{0:f2}", K_1) + "" + "\n";
            active_report += "Коэффициент учета погодно-климатических факторов: " + String.Format("{0:f2}", K_2) + "" + "\n";
            active_report += "Коэффициент нормативного отклонения: " + String.Format("{0:f2}", t) + "" + "\n";
            active_report += "Предельное растягивающее напряжение: " + String.Format("{0:f4}", R_n) + "" + "\n";
            active_report += "Требуемый коэффициент предельной прочности при изгибе:  " + String.Format("{0:f2}", Ktab_is) + "" + "\n";
            active_report += "Расчетный коэффициент:                                  " + String.Format("{0:f3}", K_is) + "" + "\n";
            active_report += "Коэффициент запаса прочности при изгибе:                " + String.Format("{0:f1}", K_is_zap * 100) + " %" + "\n";
            if (K_is_zap < 0) { active_report += "ПРОЧНОСТЬ НЕ ОБЕСПЕЧЕНА" + "\n"; }
            else { active_report += "Прочность обеспечена!" + "\n"; }
            active_report += "-------------------------------------------\n";

            active_report += "\n";

            active_report += "       Расчет на сдвигоустойчивость подстилающего грунта: \n";
            active_report += "       ================================================= \n";
            active_report += "Относительная влажность грунта в долях от Wt: " + String.Format("{0:f2}", kW[0]) + " \n";
            active_report += "Модуль упругости грунта на сдвиг: " + String.Format("{0:f0}", Es_gr[0]) + " МПа \n";
            active_report += "Cцепление в грунте, МПа: " + String.Format("{0:f3}", c_gr[0]) + "" + "\n";
            active_report += "Cцепление в грунте статика, МПа: " + String.Format("{0:f3}", c_st[0]) + "" + "\n";
            active_report += "Угол внутреннего трения в грунте, град: " + String.Format("{0:f3}", fi_gr[0]) + "" + "\n";
            active_report += "Угол внутреннего трения в грунте статика, град: " + String.Format("{0:f3}", fi_st[0]) + "" + "\n";
            active_report += "Удельное активное напряжение сдвига от единичной нагрузки: " + String.Format("{0:f3}", tau[0]) + " МПа" + "\n";
            active_report += "Давление в области контакта колеса с покрытием: " + s + " МПа \n";
            active_report += "Активное напряжение сдвига: " + String.Format("{0:f4}", T_sd[0]) + " МПа" + "\n";
            active_report += "Коэффициент учета особенности работы конструкции на границе песчаного слоя: " + String.Format("{0:f2}", kd[0]) + "" + "\n";
            // ro_v is divided by 1,000,000 and Z_gr multiplied by 100 for printing, so Z_gr 0.6
            // prints as 60.
            active_report += "Средневзвешенный удельный вес верхних слоев: " + String.Format("{0:f6}", ro_v[0] / 1000000) + " кг/см3" + "\n";
            active_report += "Глубина расположения поверхности проверяемого слоя: " + String.Format("{0:f0}", Z_gr[0] * 100) + " см" + "\n";
            active_report += "Предельное активное напряжение сдвига: " + String.Format("{0:f4}", T_pr[0]) + "" + "\n";
            active_report += "Требуемый коэффициент предельной прочности при сдвиге:  " + String.Format("{0:f2}", Ktab_sd) + "" + "\n";
            active_report += "Расчетный коэффициент:                                  " + String.Format("{0:f3}", K_sd[0]) + "" + "\n";
            active_report += "Коэффициент запаса прочности при сдвиге:                " + String.Format("{0:f1}", K_sd_zap[0] * 100) + " %" + "\n";
            if (K_sd_zap[0] < 0) { active_report += "ПРОЧНОСТЬ НЕ ОБЕСПЕЧЕНА" + "\n"; }
            else { active_report += "Прочность обеспечена!" + "\n"; }
            if ((Constr.IsAdditionalLayer) && (Ad_type_add_layer < 5))
            {
                active_report += "-------------------------------------------\n";

                active_report += "\n";

                active_report += "       Расчет на сдвигоустойчивость песчаного слоя: \n";
                active_report += "       =========================================== \n";
                active_report += "Модуль упругости слоя на сдвиг: " + String.Format("{0:f0}", Es_gr[1]) + " МПа \n";
                active_report += "Cцепление в слое, МПа: " + String.Format("{0:f3}", c_gr[1]) + "" + "\n";
                active_report += "Cцепление в слое статика, МПа: " + String.Format("{0:f3}", c_st[1]) + "" + "\n";
                active_report += "Угол внутреннего трения в слое, град: " + String.Format("{0:f3}", fi_gr[1]) + "" + "\n";
                active_report += "Угол внутреннего трения в слое статика, град: " + String.Format("{0:f3}", fi_st[1]) + "" + "\n";
                active_report += "Удельное активное напряжение сдвига от единичной нагрузки: " + String.Format("{0:f3}", tau[1]) + " МПа" + "\n";
                active_report += "Давление в области контакта колеса с покрытием: " + s + " МПа \n";
                active_report += "Активное напряжение сдвига: " + String.Format("{0:f4}", T_sd[1]) + " МПа" + "\n";
                active_report += "Коэффициент учета особенности работы конструкции на границе песчаного слоя: " + String.Format("{0:f2}", kd[1]) + "" + "\n";
                active_report += "Средневзвешенный удельный вес верхних слоев: " + String.Format("{0:f6}", ro_v[1] / 1000000) + " кг/см3" + "\n";
                active_report += "Глубина расположения поверхности проверяемого слоя: " + String.Format("{0:f0}", Z_gr[1] * 100) + " см" + "\n";
                active_report += "Предельное активное напряжение сдвига: " + String.Format("{0:f4}", T_pr[1]) + "" + "\n";
                active_report += "Требуемый коэффициент предельной прочности при сдвиге:  " + String.Format("{0:f2}", Ktab_sd) + "" + "\n";
                active_report += "Расчетный коэффициент:                                  " + String.Format("{0:f3}", K_sd[1]) + "" + "\n";
                active_report += "Коэффициент запаса прочности при сдвиге:                " + String.Format("{0:f1}", K_sd_zap[1] * 100) + " %" + "\n";
                if (K_sd_zap[1] < 0) { active_report += "ПРОЧНОСТЬ НЕ ОБЕСПЕЧЕНА" + "\n"; }
                else { active_report += "Прочность обеспечена!" + "\n"; }
            }
        }
    }
}
