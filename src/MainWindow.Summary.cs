/*
 * Turns the form's input into calculation objects and runs the layered-pavement solve and the NDS
 * node calculation. prepareSummaryForSolve first copies the summary's choices into the shared cv
 * object. startSolve then rebuilds each variant's Calculation through setCalcToVariant, which adds
 * the variant's layers, a subgrade layer, an optional additional layer and the design parameters,
 * and calls solve. The NDS path sets up nodes for the selected variants and evaluates every node
 * on a background task behind a progress dialog. It then copies chosen node outputs into a fixed
 * 7×8 result table and its text form. summary and cv are shared by every method here, so the order
 * of calls matters; input handlers at the end filter text box typing.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;

using System.Threading;
using System.Threading.Tasks;
using System.Windows;


using System.Windows.Controls;



namespace RoadApp
{
    public partial class MainWindow : MetroWindow
    {

        /// <summary>
        /// Reads the solve tab into summary, then mirrors those values into cv. It must run before
        /// setCalcToVariant or getEGrunt, because they read cv.D_klim_zone, cv.Grunt, cv.SNp and
        /// the other cv fields rather than summary.
        /// </summary>
        public void prepareSummaryForSolve()
        {
            summary.getDataFromSolveTab(this);

            cv.D_klim_zone = summary.D_klim_zone;
            cv.Pod_zone = summary.Pod_zone;
            cv.Type_dor_od = summary.Type_dor_od;
            cv.Kat_dor = summary.Kat_dor;
            cv.K_nad = summary.K_nad_index;
            // summary keeps SNp in millions while cv keeps the full count, e.g. 1.5 becomes
            // 1,500,000; the summary text below divides it back and shows 1.500.
            cv.SNp = summary.SNp * 1000000.0;
            cv.Iznos = summary.Iznos;
            cv.Grunt = summary.Grunt;
            cv.Type_relief = summary.Type_relief;
            cv.Konstr_osob = summary.Konstr_osob_index;
            cv.Zone_uvl = summary.Zone_uvl;
            // cv holds this choice one higher than the summary index, e.g. summary index 0 is
            // stored as 1.
            cv.Rasch_nagr_os = summary.Rasch_nagr_os + 1;
            // Called only after every cv input above is assigned; D and P are read only after this
            // call.
            cv.set_cv_param();

            // D is shown multiplied by 100, e.g. 0.37 becomes "37"; D_text and P_text are static,
            // so every MainWindow sees the last values.
            D_text = (cv.D * 100).ToString();
            P_text = (cv.P).ToString();
            string textCommonSummary = "";
            // Builds one "\n"-terminated line per parameter; SNp is printed in millions with three
            // decimals and the last line looks up tab_Konstr_osob by cv's index.
            textCommonSummary += string.Format("Дорожно-климатическая зона: {0}", summary.D_klim_zone_fulltext) + "\n" +
              string.Format("Тип дорожной одежды: {0}", summary.Type_dor_od_text) + "\n" +
              string.Format("Категория дороги: {0}", summary.Kat_dor_text) + "\n" +
              string.Format("Коэффициент надёжности: {0}", summary.K_nad_text) + "\n" +
              string.Format("Суммарное число приложений нагрузки, млн.: {0:f3}", cv.SNp / 1000000.0) + "\n" +
              string.Format("Расчетная нагрузка на ось: {0}", summary.Rasch_nagr_os_text) + "\n" +
              string.Format("Грунт: {0}", cv.SetGruntLayerName(cv.Grunt)) + "\n" +
              string.Format("Тип рельефа: {0}", summary.Type_relief_text) + "\n" +
              string.Format("Тип увлажнения: {0}", summary.Zone_uvl_text) + "\n" +
              string.Format("Конструктивные особенности: {0}", CalculationCommonVariable.tab_Konstr_osob[cv.Konstr_osob]) + "\n";

            cv.commonText = textCommonSummary;

           

        }

        /// <summary>
        /// Replaces variant.calc with a new Calculation and copies each row of variant.Слои, in
        /// order, into Constr.Layers. It then appends the subgrade, adds the additional layer when
        /// one is set, and fills design parameters. variantIndex comes in zero-based from
        /// startSolve and ends up as a one-based Constr.Id, e.g. 0 becomes 1.
        /// </summary>
        public void setCalcToVariant(VariantTabSheet variant, int variantIndex = 0)
        {
            Calculation calculation = new Calculation();

            variant.calc = calculation;
            calculation.delta = summary.Popravka_vlazh;
            calculation.k_v = summary.k_v;
            calculation.is_letter_progib = summary.IsLetterIzgib;

            variantIndex++;

            calculation.Constr.Id = variantIndex;
            // Num counts layers added so far, and each layer takes the count after its own Add as
            // its Num, so three rows get 1, 2, 3 and the subgrade then gets 4.
            calculation.Constr.Num = 0;

            int countLayer = 0;
            foreach (VariantLayerGrid layer in variant.Слои)
            {
                CalculationLayer calculationLayer = new CalculationLayer();

                countLayer++;
                // Type is the layer's 1-based position here; the subgrade uses Type 7 and the
                // additional layer Type 6.
                calculationLayer.Type = countLayer;
                calculationLayer.Name = layer.shortname + " (" + layer.selectedMateial.nm + ")";
                calculationLayer.Mat = layer.selectedMateial.mat;
                // Толщина is divided by 100, e.g. 18 becomes 0.18.
                calculationLayer.H = Convert.ToDouble(layer.Толщина) / 100.0;
                // Et uses ei when it is non-zero and otherwise falls back to e10, the same value
                // Es gets.
                calculationLayer.Et = layer.selectedMateial.ei != 0 ? layer.selectedMateial.ei : layer.selectedMateial.e10;
                calculationLayer.Es = layer.selectedMateial.e10;

                // Esd is picked by climate zone: 2 takes e20, 3 takes e30, 4 and 5 take e40, and
                // any other value, including 1, takes e20.
                switch (cv.D_klim_zone)
                {
                    case 2:
                        calculationLayer.Esd = layer.selectedMateial.e20;
                        break;
                    case 3:
                        calculationLayer.Esd = layer.selectedMateial.e30;
                        break;
                    case 4:
                        calculationLayer.Esd = layer.selectedMateial.e40;
                        break;
                    case 5:
                        calculationLayer.Esd = layer.selectedMateial.e40;
                        break;
                    default:
                        calculationLayer.Esd = layer.selectedMateial.e20;
                        break;

                }


                // Zones 1 and 2 take a2 and zones 3 to 5 take a34; for any other zone no branch
                // assigns Alfa.
                switch (cv.D_klim_zone)
                {
                    case 1:
                    case 2:
                        calculationLayer.Alfa = layer.selectedMateial.a2;
                        break;
                    case 3:
                        calculationLayer.Alfa = layer.selectedMateial.a34;
                        break;
                    case 4:
                    case 5:
                        calculationLayer.Alfa = layer.selectedMateial.a34;
                        break;
                }

                calculationLayer.M = layer.selectedMateial.m;
                calculationLayer.Ro = layer.selectedMateial.ro;
                calculationLayer.Nu = layer.selectedMateial.nu;
                calculationLayer.R0 = layer.selectedMateial.r0;


                calculation.Constr.Layers.Add(calculationLayer);

               
                calculation.Constr.Num += 1;
                calculationLayer.Num = calculation.Constr.Num;
            }

            // The subgrade must be appended after all pavement layers, because
            // setAdditionalLayerToVariantCalc inserts just before the last list element and relies
            // on that element being the subgrade.
            setGruntLayerToVariantCalc(variant, summary.Grunt);
            if (variant.AdditionalLayer != 0)
            {
                setAdditionalLayerToVariantCalc(variant, variant.AdditionalLayer);
            }

            // Runs last because Set_Rasch_Param computes H_stab from Constr, which needs the
            // complete layer list.
            Set_Rasch_Param(calculation);

        }

        /// <summary>
        /// Removes the first layer flagged isGrunt, appends a new subgrade layer with fixed Type,
        /// Mat, Nu and zero H, and fills its moduli and strength values. It writes cv.Grunt and
        /// cv.Type_grunt, so every later caller sees this subgrade choice. indexGrunt is 1-based
        /// and must be at least 1, because tab_ro is read at indexGrunt - 1.
        /// </summary>
        public void setGruntLayerToVariantCalc(VariantTabSheet variant, int indexGrunt = 1)
        {
            Calculation calculation = variant.calc;
            CalculationLayer calculationLayerGrunt;



            // The loop breaks right after Remove, because changing a List while a foreach
            // enumerates it makes the next step of the enumerator throw.
            foreach (CalculationLayer lr in variant.calc.Constr.Layers)
            {
                if (lr.isGrunt)
                {
                    variant.calc.Constr.Layers.Remove(lr);
                    break;
                }
            }

            calculationLayerGrunt = new CalculationLayer();
            calculationLayerGrunt.isGrunt = true;
            calculationLayerGrunt.Type = 7;
            calculationLayerGrunt.Mat = 3000;
            calculationLayerGrunt.Nu = 0.25;
            calculationLayerGrunt.H = 0;
            calculation.Constr.Layers.Add(calculationLayerGrunt);


            // Num is not lowered when a subgrade is removed, so each call gives the new subgrade a
            // higher Num, e.g. 5 and then 6 for four pavement layers.
            calculation.Constr.Num += 1;
            calculationLayerGrunt.Num = calculation.Constr.Num;

            cv.Grunt = indexGrunt;
            cv.Type_grunt = cv.Set_Type_grunt(cv.Grunt);
            
            calculationLayerGrunt.Name = cv.SetGruntLayerName(cv.Grunt);

            Grunt_text = calculationLayerGrunt.Name;

            calculation.H_stab = calculation.Set_H_stab(calculation.Constr);
            // kW[0] is computed once from cv and fed to E_gr, fi_gr and c_gr below, so those
            // values follow the climate, soil and relief choices held in cv.
            calculation.kW[0] = calculation.Set_kW(cv, cv.D_klim_zone, cv.Pod_zone, cv.Zone_uvl, cv.Type_grunt, cv.Type_relief, cv.Konstr_osob, cv.K_nad);
            calculationLayerGrunt.Es = calculation.Set_E_gr(cv, calculation.kW[0], cv.Grunt);
            calculationLayerGrunt.Esd = calculationLayerGrunt.Es;
            calculationLayerGrunt.Et = calculationLayerGrunt.Es;
            // Fid and M_sz are evaluated with the design load count cv.SNp, while Fis and M_st
            // pass 1.0; otherwise each pair shares the same arguments.
            calculationLayerGrunt.Fid = calculation.Set_fi_gr(cv, calculation.kW[0], cv.Grunt, cv.SNp);
            calculationLayerGrunt.Fis = calculation.Set_fi_gr(cv, calculation.kW[0], cv.Grunt, 1.0);
            calculationLayerGrunt.M_sz = calculation.Set_c_gr(cv, calculation.kW[0], cv.Grunt, cv.SNp);
            calculationLayerGrunt.M_st = calculation.Set_c_gr(cv, calculation.kW[0], cv.Grunt, 1.0);
            calculationLayerGrunt.Ro = cv.tab_ro[cv.Grunt - 1];
            // Nmedia is reset to the layer count after every change to the list; the other layer
            // methods do the same.
            calculation.Nmedia = calculation.Constr.Layers.Count;
        }

        /// <summary>
        /// Computes the subgrade modulus with a throwaway Calculation, so no variant's layers
        /// change. It still overwrites cv.Grunt and cv.Type_grunt, and it stores the result in
        /// summary.EsGrunt as well as returning it.
        /// </summary>
        public double getEGrunt(VariantTabSheet variant, int indexGrunt = 1)
        {
            Calculation calculation = new Calculation();
            CalculationLayer calculationLayerGrunt = new CalculationLayer();
            cv.Grunt = indexGrunt;
            cv.Type_grunt = cv.Set_Type_grunt(cv.Grunt);
            calculationLayerGrunt.Name = cv.SetGruntLayerName(cv.Grunt);

            calculation.kW[0] = calculation.Set_kW(cv, cv.D_klim_zone, cv.Pod_zone, cv.Zone_uvl, cv.Type_grunt, cv.Type_relief, cv.Konstr_osob, cv.K_nad);
            calculationLayerGrunt.Es = calculation.Set_E_gr(cv, calculation.kW[0], cv.Grunt);

            summary.EsGrunt = calculationLayerGrunt.Es;

            return calculationLayerGrunt.Es;
        }

        /// <summary>
        /// Removes whichever object Constr.additionalLayer refers to and clears the flag; Num is
        /// not lowered.
        /// </summary>
        public void deleteAdditionalLayerFromVariantCalc(VariantTabSheet variant)
        {
            variant.calc.Constr.Layers.Remove(variant.calc.Constr.additionalLayer);
            variant.calc.Constr.IsAdditionalLayer = false;
            variant.calc.Nmedia = variant.calc.Constr.Layers.Count;

        }

        /// <summary>
        /// Inserts an additional layer of thickness h (0.2 unless given) just above the subgrade.
        /// indexAddLayer is 1-based into E_add_layer and Add_layer_text, so 1 reads element 0.
        /// </summary>
        public void setAdditionalLayerToVariantCalc(VariantTabSheet variant, int indexAddLayer = 1, double h = 0.2)
        {
            Calculation calculation = variant.calc;
            CalculationLayer calculationLayerAdditional = new CalculationLayer();

            // Any earlier additional layer is removed first, so repeated calls replace it instead
            // of stacking another one.
            if (calculation.Constr.additionalLayer != null) { deleteAdditionalLayerFromVariantCalc(variant); }

            calculationLayerAdditional.isAdditional = true;
            calculationLayerAdditional.Type = 6;
            calculationLayerAdditional.Mat = 2000;
            calculationLayerAdditional.Name = " ";
            calculationLayerAdditional.Nu = 0.25;
            calculationLayerAdditional.H = h;
            // Count - 1 puts the new layer before the last element; with five layers it goes in at
            // index 4 and the subgrade moves to index 5.
            calculation.Constr.Layers.Insert(calculation.Constr.Layers.Count - 1, calculationLayerAdditional);

            calculation.Constr.IsAdditionalLayer = true;
            calculation.Constr.Num += 1;

            calculationLayerAdditional.Num = calculation.Constr.Num;
            variant.AdditionalLayer = indexAddLayer;
            calculation.Ad_type_add_layer = indexAddLayer;
            // kW[1] is set to 0.0 and passed to the fi and c functions below for this layer.
            calculation.kW[1] = 0.0;
            calculationLayerAdditional.Es = CalculationCommonVariable.E_add_layer[calculation.Ad_type_add_layer - 1];
            calculationLayerAdditional.Name = cv.Add_layer_text[calculation.Ad_type_add_layer - 1];
            calculationLayerAdditional.Esd = calculationLayerAdditional.Es;
            calculationLayerAdditional.Et = calculationLayerAdditional.Es;

            // Types 1 to 4 get strength values from the same functions and density table used for
            // subgrade soils, indexed by type; type 5 and above get zero strength values and a
            // fixed density of 1850.
            if (calculation.Ad_type_add_layer < 5)
            {
                calculationLayerAdditional.Fid = calculation.Set_fi_gr(cv, calculation.kW[1], calculation.Ad_type_add_layer, cv.SNp);
                calculationLayerAdditional.Fis = calculation.Set_fi_gr(cv, calculation.kW[1], calculation.Ad_type_add_layer, 1.0);
                calculationLayerAdditional.M_sz = calculation.Set_c_gr(cv, calculation.kW[1], calculation.Ad_type_add_layer, cv.SNp);
                calculationLayerAdditional.M_st = calculation.Set_c_gr(cv, calculation.kW[1], calculation.Ad_type_add_layer, 1.0);
                calculationLayerAdditional.Ro = cv.tab_ro[calculation.Ad_type_add_layer - 1];
            }
            else
            {
                calculationLayerAdditional.Fid = 0;
                calculationLayerAdditional.Fis = 0;
                calculationLayerAdditional.M_sz = 0;
                calculationLayerAdditional.M_st = 0;
                calculationLayerAdditional.Ro = 1850;
            }

            calculation.Nmedia = calculation.Constr.Layers.Count;
        }

        /// <summary>
        /// Refreshes cv, then rebuilds and solves every variant in summary.Варианты, checked or
        /// not, numbering them by position from 0. Each solve uses the same cv.
        /// </summary>
        public void startSolve()
        {
            prepareSummaryForSolve(); //подготовим данные для расчета.
             
            if (summary != null)
            {
                int index = 0;
                foreach (VariantTabSheet variant in summary.Варианты)
                {
                    setCalcToVariant(variant, index);
                    variant.calc.solve(variant.calc.Constr, cv);
                    index++;
                }
            }

        }

        /// <summary>
        /// Copies design parameters from cv into ca, e.g. adl is half of D and Pint is P ×
        /// 1,000,000, so 0.6 becomes 600000. K_nad is a 1-based index into tab_k_iz, and Ktab_sd is
        /// always set equal to Ktab_is. cv.K_norm_otkl is also rewritten here before it is copied
        /// into ca.t.
        /// </summary>
        public void Set_Rasch_Param(Calculation ca)
        {


            ca.adl = (float)cv.D / 2;
            ca.Pint = (float)cv.P * 1000000;
            ca.Ktab_pr = cv.Set_K_pr(cv.Type_dor_od, cv.Kat_dor, cv.K_nad);
            ca.Ktab_is = cv.tab_k_iz[cv.K_nad - 1];
            ca.Ktab_sd = ca.Ktab_is;
            ca.K_rasr = cv.Set_K_rasr(cv.Type_dor_od, cv.Kat_dor);
            ca.E_treb = cv.Set_E_treb(cv.Type_dor_od, cv.Kat_dor);
            ca.H_stab = ca.Set_H_stab(ca.Constr);
            ca.Vr = cv.Variaz;
            ca.K_2 = ca.Set_k2(cv);
            cv.K_norm_otkl = cv.Set_K_n_o(cv.K_nad);
            ca.t = cv.K_norm_otkl;

        }

        #region NDS
        private void btnSaveReportWord_Click(object sender, RoutedEventArgs e)
        {
            // p_save_to_word runs on a new thread so the UI thread stays responsive; the handler
            // does not wait for the thread to finish.
            Thread myThread = new Thread(p_save_to_word);
            myThread.Start();
        }

        /// <summary>
        /// Returns "-" for zero and otherwise formats the boxed double with the given pattern, e.g.
        /// 0.01234 with "f4" gives "0.0123".
        /// </summary>
        public string s_value(object o, string format)
        {
            if ((double)o == 0 || o == null)
                return "-";
            else
                return string.Format("{0:" + format + "}", o);
        }

        /// <summary>
        /// Collects the checked variants, optionally keeping only those whose calc.isSuccess is
        /// set. If none remain it shows a message matching the filter mode; otherwise it runs
        /// p_run_nds and then shows the nds screen and its result tabs.
        /// </summary>
        private async void btnВыполнитьРасчетНДС_Click(object sender, RoutedEventArgs e)
        {
            List<VariantTabSheet> variants = new List<VariantTabSheet>();

            if (summary.isOnlySuccessVariantToSolveNds)
            {
                foreach (VariantTabSheet v in summary.ВариантыОтмеченные)
                {
                    if (v.calc.isSuccess) variants.Add(v);
                }
            }else
            {
                // In the unfiltered case the list is summary.ВариантыОтмеченные itself, not a
                // copy.
                variants = summary.ВариантыОтмеченные;
            }



            if (variants.Count == 0)
            {
                if (summary.isOnlySuccessVariantToSolveNds)
                {
                    await this.ShowMessageAsync("Нет успешных вариантов для расчета", "Для проведения расчета НДС необходимо наличие хотя бы одного успешного варианта.");
                }
                else
                {
                    await this.ShowMessageAsync("Нет вариантов для расчета", "Для проведения расчета НДС необходимо подобрать конструкции из каталога.");
                }
            }
            else
            {

                await p_run_nds(variants);

                HelperLayerGridBuilder hHelperLayerGridBuilder = new HelperLayerGridBuilder(this);
                collectionScreens.showById("nds");
                hHelperLayerGridBuilder.showTabVariantsAfterNds();


            }

        }

        /// <summary>
        /// Node setup and the total node count happen on the calling thread before the dialog, so
        /// the progress maximum is known up front. The per-node work then runs inside Task.Run, one
        /// variant after another. Each Nds call reads R and Z from the variant's calc and leaves
        /// its results in calc fields, so values are copied to the node right after each call.
        /// </summary>
        public async Task p_run_nds(List<VariantTabSheet> variants)
        {

            int countAllNodes = 0;
            foreach (VariantTabSheet variant in variants)
            {
                variant.calc.Set_nodes();//Инициализация узлов 
                countAllNodes += variant.calc.Nodes.Count;
            }

            ProgressDialogController controllerProgress;

            controllerProgress = await this.ShowProgressAsync("Расчет выполняется, пожалуйста, подождите!", "Выполняется расчет напряженно-деформированного состояния конструкций дорожных одежд, это может занять некоторое время.");

            controllerProgress.Minimum = 0;
            controllerProgress.Maximum = countAllNodes;

            await Task.Run(() =>
            {
                
                int currentCountProgress = 0;
                controllerProgress.SetProgress(currentCountProgress);


                foreach (VariantTabSheet variant in variants)
                {
                    foreach (Calculation.node nod in variant.calc.Nodes)
                    {

                        // Null node entries are skipped but still counted, so the progress value
                        // reaches Maximum because Nodes.Count includes them.
                        if (nod != null)
                        {
                            variant.calc.R = (float)nod.R;
                            variant.calc.Z = (float)nod.Z;

                            variant.calc.Nds(variant.calc.Constr);
                            nod.Ur = variant.calc.Ur;
                            nod.Uz = variant.calc.Uz;
                            nod.Sz = variant.calc.Sz;
                            nod.Sr = variant.calc.Sr;
                            nod.Trz = variant.calc.Trz;
                            nod.Stet = variant.calc.Stet;
                            nod.Ez = variant.calc.Ez;
                            nod.Er = variant.calc.Er;
                            nod.Erz = variant.calc.Erz;
                            nod.Etet = variant.calc.Etet;

                        }

                        currentCountProgress++;
                        // Caps the value at countAllNodes so SetProgress never exceeds Maximum.
                        currentCountProgress = currentCountProgress <= countAllNodes? currentCountProgress: countAllNodes;
                        controllerProgress.SetProgress(currentCountProgress);
                    }

                    // Fixed mapping from nodes to table rows: rows 0, 1, 2, 3 and 5 take Uz in
                    // column 0, and except row 0 also Sz, Ez, Sr and Er in columns 2 to 5. Rows 4
                    // and 6 take Ur, Trz and Erz in columns 1, 6 and 7. Nodes 2, 3 and 4 may be
                    // null and then leave their rows unchanged; nodes 0, 1, 5 and 6 are read
                    // without a check.
                    variant.calc.Nds_result[0, 0] = variant.calc.Nodes[0].Uz;

                    variant.calc.Nds_result[1, 0] = variant.calc.Nodes[1].Uz;
                    variant.calc.Nds_result[1, 2] = variant.calc.Nodes[1].Sz;
                    variant.calc.Nds_result[1, 3] = variant.calc.Nodes[1].Ez;
                    variant.calc.Nds_result[1, 4] = variant.calc.Nodes[1].Sr;
                    variant.calc.Nds_result[1, 5] = variant.calc.Nodes[1].Er;

                    if (variant.calc.Nodes[2] != null)
                    {
                        variant.calc.Nds_result[2, 0] = variant.calc.Nodes[2].Uz;
                        variant.calc.Nds_result[2, 2] = variant.calc.Nodes[2].Sz;
                        variant.calc.Nds_result[2, 3] = variant.calc.Nodes[2].Ez;
                        variant.calc.Nds_result[2, 4] = variant.calc.Nodes[2].Sr;
                        variant.calc.Nds_result[2, 5] = variant.calc.Nodes[2].Er;
                    }

                    if (variant.calc.Nodes[3] != null)
                    {
                        variant.calc.Nds_result[3, 0] = variant.calc.Nodes[3].Uz;
                        variant.calc.Nds_result[3, 2] = variant.calc.Nodes[3].Sz;
                        variant.calc.Nds_result[3, 3] = variant.calc.Nodes[3].Ez;
                        variant.calc.Nds_result[3, 4] = variant.calc.Nodes[3].Sr;
                        variant.calc.Nds_result[3, 5] = variant.calc.Nodes[3].Er;
                    }

                    if (variant.calc.Nodes[4] != null)
                    {

                        variant.calc.Nds_result[4, 1] = variant.calc.Nodes[4].Ur;
                        variant.calc.Nds_result[4, 6] = variant.calc.Nodes[4].Trz;
                        variant.calc.Nds_result[4, 7] = variant.calc.Nodes[4].Erz;


                    }

                    variant.calc.Nds_result[5, 0] = variant.calc.Nodes[5].Uz;
                    variant.calc.Nds_result[5, 2] = variant.calc.Nodes[5].Sz;
                    variant.calc.Nds_result[5, 3] = variant.calc.Nodes[5].Ez;
                    variant.calc.Nds_result[5, 4] = variant.calc.Nodes[5].Sr;
                    variant.calc.Nds_result[5, 5] = variant.calc.Nodes[5].Er;

                    variant.calc.Nds_result[6, 1] = variant.calc.Nodes[6].Ur;
                    variant.calc.Nds_result[6, 6] = variant.calc.Nodes[6].Trz;
                    variant.calc.Nds_result[6, 7] = variant.calc.Nodes[6].Erz;

                    // Columns 0 and 1 use three decimals, columns 2, 4 and 6 use four, and columns
                    // 3, 5 and 7 use six; zeros, including cells never filled, become "-".
                    for (int k = 0; k < 7; k++)
                    {
                        variant.calc.Nds_result_text[k, 0] = s_value(variant.calc.Nds_result[k, 0], "f3");
                        variant.calc.Nds_result_text[k, 1] = s_value(variant.calc.Nds_result[k, 1], "f3");
                        variant.calc.Nds_result_text[k, 2] = s_value(variant.calc.Nds_result[k, 2], "f4");
                        variant.calc.Nds_result_text[k, 3] = s_value(variant.calc.Nds_result[k, 3], "f6");
                        variant.calc.Nds_result_text[k, 4] = s_value(variant.calc.Nds_result[k, 4], "f4");
                        variant.calc.Nds_result_text[k, 5] = s_value(variant.calc.Nds_result[k, 5], "f6");
                        variant.calc.Nds_result_text[k, 6] = s_value(variant.calc.Nds_result[k, 6], "f4");
                        variant.calc.Nds_result_text[k, 7] = s_value(variant.calc.Nds_result[k, 7], "f6");
                    }
                    // Nds_result_full receives the same array reference as Nds_result.
                    variant.calc.Nds_result_full = variant.calc.Nds_result;
                }

            });
            // The dialog is closed only after the background task has processed every variant.
            await controllerProgress.CloseAsync();
        }
        #endregion


        #region projectIO
        /// <summary>
        /// The four project handlers forward straight to the project methods in mainwindow.xaml.cs.
        /// </summary>
        private void HandleCreateNewClick(object sender, RoutedEventArgs e)
        {
            projectCreateNew();
        }

        private void HandleOpenClick(object sender, RoutedEventArgs e)
        {
            projectOpenFromFile();
        }

        private void HandleSaveClick(object sender, RoutedEventArgs e)
        {
            projectSaveToOpenedFile();
        }

        private void HandleSaveAsClick(object sender, RoutedEventArgs e)
        {
            projectSaveAsFile();
        }
        #endregion

        #region data_entered_control

        /// <summary>
        /// Accepts values from 0 to 0.1 inclusive. Blank text becomes "0", and an unparsable value
        /// is treated as -1, so it fails the range check. Writing "0" back raises this handler
        /// again, and that value passes.
        /// </summary>
        public void TextBoxПоправкаНаВлажность_Changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            string text = TextBoxПоправкаНаВлажность.Text.Trim();
            if (text != "")
            {
                double s;
                if (!double.TryParse(TextBoxПоправкаНаВлажность.Text, out s)) s = -1;


                if (s >= 0 && s <= 0.1)
                {

                }
                else
                {
                    // The dialog is not awaited, so the text is reset while the message is still
                    // showing.
                    DialogManager.ShowMessageAsync(this, "Ошибка ввода", "Значение должно находиться в диапазоне 0 - 0.1!", MessageDialogStyle.Affirmative);
                    TextBoxПоправкаНаВлажность.Text = "0";
                }
            }
            else
            {
                TextBoxПоправкаНаВлажность.Text = "0";
            }
        
    }

        #region control for input BLOCK

        /// <summary>
        /// Blocks the typed text when its last character is not a digit.
        /// </summary>
        private void TextBox_IntegerInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!char.IsDigit(e.Text, e.Text.Length - 1)) { e.Handled = true; return; }
        }

        /// <summary>
        /// Digits always pass. The current decimal separator, "." after the constructor's culture
        /// change, passes only if the box holds none yet, and anything else is blocked. For example
        /// "." is accepted after "12" but rejected after "1.2", and "-" is always rejected.
        /// </summary>
        private void TextBox_NumericInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            String allowedDecimalSepar = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            bool handle = false;


            if (char.IsDigit(e.Text, 0)) { return; }

            if (!(((TextBox)sender).Text.IndexOf(allowedDecimalSepar) == -1))
                handle = true;

            if (handle)
            {
                e.Handled = true; return;
            }
            else
            {
                if (e.Text == allowedDecimalSepar) return;
                e.Handled = true; return;
            }
        }


        #endregion

        #endregion
    }
}
