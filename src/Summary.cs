/*
 * Holds the whole project state that the screens bind to. Properties routed through Set raise
 * PropertyChanged, while plain fields stay silent. The getDataFrom*Tab methods copy MainWindow's
 * controls into the integer codes and their display texts, and serialize writes the object graph
 * with BinarySerialization. The events are marked so that their subscribers are never saved with
 * the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace RoadApp
{
    /// <summary>
    /// Один проект: исходные данные экранов, варианты конструкций и их расчеты. Сохраняется в файл
    /// .adp целиком (BinarySerialization); элементы окна в него не попадают.
    /// </summary>
    [Serializable]
    public class Summary : INotifyPropertyChanged
    {
        /// <summary>
        /// The field: target puts NonSerialized on the event's backing delegate, so handlers such
        /// as windows are left out of the saved graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event EventHandler NdsPointIndexChanged;
        [field: NonSerialized]
        public event EventHandler NdsParameterIndexChanged;

        /// <summary>
        /// This object is saved with the project, and WordReport prints its commonText under the
        /// general data.
        /// </summary>
        public CalculationCommonVariable cv = new CalculationCommonVariable();

        #region Общие данные
        private string regionName = "";
        public string RegionName { get { return regionName; } set { Set(ref regionName, value); } }
        private string objectName = "";
        public string ObjectName { get { return objectName; } set { Set(ref objectName, value); } }

        /// <summary>
        /// Each integer code has a display text next to it, and getDataFromCommonTab sets both
        /// together. The defaults match the first list item, I1.
        /// </summary>
        public int D_klim_zone = 1;
        public int Pod_zone = 1;
        public string D_klim_zone_text = "I";
        public string Pod_zone_text = "1";
        private string d_klim_zone_fulltext = "I1";
        public string D_klim_zone_fulltext { get { return d_klim_zone_fulltext; } set { Set(ref d_klim_zone_fulltext, value); } }

        /// <summary>
        /// This is 1-based: combo index 0 gives 1.
        /// </summary>
        public int Type_dor_od = 1;
        private string type_dor_od_text = "Капитальный";
        public string Type_dor_od_text { get { return type_dor_od_text; } set { Set(ref type_dor_od_text, value); } }
        #endregion

        #region Подбор конструкций
        public int Kat_dor = 1;
        private string kat_dor_text = "I";
        public string Kat_dor_text { get { return kat_dor_text; } set { Set(ref kat_dor_text, value); } }
        public int Skor = 1;
        private string skor_text = "Режим 1";
        public string Skor_text { get { return skor_text; } set { Set(ref skor_text, value); } }
        private bool skor;
        public bool isSkor { get { return skor; } set { Set(ref skor, value); } }
        private string k_nad_text = "0.95";
        public string K_nad_text { get { return k_nad_text; } set { Set(ref k_nad_text, value); } }
        /// <summary>Суммарное число приложений нагрузки, млн.</summary>
        public double SNp;
        public double SNp_rasch;
        private string snp_text = "";
        public string SNp_text { get { return snp_text; } set { Set(ref snp_text, value); } }
        /// <summary>Индекс в Globals.Грунты, 0 - грунт не выбран.</summary>
        public int Grunt = 0;
        public double EsGrunt;
        #endregion

        #region Расчет
        /// <summary>0 - A1, 1 - A2, 2 - A3.</summary>
        public int Rasch_nagr_os = 0;
        private string rasch_nagr_os_text = "А1";
        public string Rasch_nagr_os_text { get { return rasch_nagr_os_text; } set { Set(ref rasch_nagr_os_text, value); } }
        public int Type_relief = 1;
        private string type_relief_text = "1";
        public string Type_relief_text { get { return type_relief_text; } set { Set(ref type_relief_text, value); } }
        public int Zone_uvl = 1;
        private string zone_uvl_text = "1";
        public string Zone_uvl_text { get { return zone_uvl_text; } set { Set(ref zone_uvl_text, value); } }
        /// <summary>
        /// This is 1-based, like the other indices that getDataFromSolveTab sets, so the default 2
        /// stands for the second item of ComboBox_Коэф.
        /// </summary>
        private int k_nad_index = 2;
        public int K_nad_index { get { return k_nad_index; } set { Set(ref k_nad_index, value); } }
        /// <summary>
        /// This is 0-based because it indexes tab_Konstr_osob directly, and getDataFromSolveTab
        /// rewrites Konstr_osob_text from it.
        /// </summary>
        private int konstr_osob_index = 0;
        public int Konstr_osob_index { get { return konstr_osob_index; } set { Set(ref konstr_osob_index, value); } }
        public string Konstr_osob_text = CalculationCommonVariable.tab_Konstr_osob[0];
        private double popravka_vlazh = 0;
        public double Popravka_vlazh { get { return popravka_vlazh; } set { Set(ref popravka_vlazh, value); } }
        private bool iznos;
        public bool Iznos { get { return iznos; } set { Set(ref iznos, value); } }
        private bool isLetterIzgib;
        public bool IsLetterIzgib { get { return isLetterIzgib; } set { Set(ref isLetterIzgib, value); } }
        /// <summary>Коэффициент, учитывающий особенности НДС под спаренным баллоном.</summary>
        public double k_v = 0.85;
        /// <summary>
        /// getDataFromSolveTab rewrites this from k_v in the invariant culture, so it always reads
        /// "0.85" rather than "0,85".
        /// </summary>
        public string k_v_text = "0.85";
        /// <summary>
        /// getDataFromSolveTab sets this to the lane index plus one, so index 0 gives "1".
        /// </summary>
        public string СountLanesText = "1";
        private bool isOnlySuccess;
        public bool isOnlySuccessVariantToSolveNds { get { return isOnlySuccess; } set { Set(ref isOnlySuccess, value); } }

        public List<string> КонструктивныеОсобенности
        {
            // Each read builds a new list from the static table, so changing the returned list
            // leaves tab_Konstr_osob as it is.
            get { return CalculationCommonVariable.tab_Konstr_osob.ToList(); }
        }
        #endregion

        #region Варианты
        public List<VariantTabSheet> Варианты = new List<VariantTabSheet>();

        /// <summary>Отмеченные галочкой варианты в порядке каталога.</summary>
        public List<VariantTabSheet> ВариантыОтмеченные
        {
            // Each read builds a new filtered list. WordReport and DiagramNDSViewModel both
            // enumerate it.
            get { return Варианты.Where(v => v.Галочка).ToList(); }
        }
        public int ВыборВарианта;
        public int НомерПересчитываемогоВарианта;
        #endregion

        #region Состояние экранов
        public bool CatalogIsActive
        {
            // This is derived rather than stored, so it turns true as soon as Варианты gets its
            // first entry.
            get { return Варианты.Count != 0; }
        }
        /// <summary>
        /// SolveIsActive and NdsSolveIsCompleted are plain fields and raise no PropertyChanged,
        /// unlike the Is-Active properties next to them.
        /// </summary>
        public bool SolveIsActive;
        private bool btnSolveIsActive;
        public bool BtnSolveIsActive { get { return btnSolveIsActive; } set { Set(ref btnSolveIsActive, value); } }
        private bool ndsIsActive;
        public bool NdsIsActive { get { return ndsIsActive; } set { Set(ref ndsIsActive, value); } }
        private bool reportIsActive;
        public bool ReportIsActive { get { return reportIsActive; } set { Set(ref reportIsActive, value); } }
        public bool NdsSolveIsCompleted;

        private int ndsPointIndex;
        public int NdsPointIndex
        {
            get { return ndsPointIndex; }
            // The setter raises NdsPointIndexChanged on every assignment, even when the value is
            // unchanged, and never raises PropertyChanged. No range check is made here;
            // DiagramNDSViewModel builds an empty series for an index outside the result table.
            set { ndsPointIndex = value; NdsPointIndexChanged?.Invoke(this, EventArgs.Empty); }
        }
        private int ndsParameterIndex;
        public int NdsParameterIndex
        {
            get { return ndsParameterIndex; }
            // This behaves the same way as NdsPointIndex but raises NdsParameterIndexChanged.
            set { ndsParameterIndex = value; NdsParameterIndexChanged?.Invoke(this, EventArgs.Empty); }
        }
        #endregion

        #region Интенсивность движения
        public int[] N_1m = new int[18];
        /// <summary>
        /// Each step of the list lowers countDays by 20, from 205 for district 1 down to 125 for
        /// district 5.
        /// </summary>
        public List<NumberOfMap> NumbersOfMap = new List<NumberOfMap>
        {
            new NumberOfMap { index = 1, title = "1", countDays = 205, comment = "Район 1 карты дорожно-климатического районирования" },
            new NumberOfMap { index = 2, title = "2", countDays = 185, comment = "Район 2 карты дорожно-климатического районирования" },
            new NumberOfMap { index = 3, title = "3", countDays = 165, comment = "Район 3 карты дорожно-климатического районирования" },
            new NumberOfMap { index = 4, title = "4", countDays = 145, comment = "Район 4 карты дорожно-климатического районирования" },
            new NumberOfMap { index = 5, title = "5", countDays = 125, comment = "Район 5 карты дорожно-климатического районирования" },
        };
        public int Number_of_map_selected_index = 0;
        public NumberOfMap NumOfMap
        {
            // An index of -1, meaning no selection, is clamped to the first district. An index of
            // 5 or more throws ArgumentOutOfRangeException from the list indexer.
            get { return NumbersOfMap[Math.Max(0, Number_of_map_selected_index)]; }
        }
        private int lanesIndex = 0;
        public int Lanes_of_road_selected_index { get { return lanesIndex; } set { Set(ref lanesIndex, value); } }
        /// <summary>Индекс числа полос (0 - одна полоса), CalculationCommonVariable.ind_polos.</summary>
        public int IndexLane
        {
            // This is only another name for Lanes_of_road_selected_index and has no setter of its
            // own.
            get { return Lanes_of_road_selected_index; }
        }
        private double indexTraffic = 1.04;
        public double IndexTraffic { get { return indexTraffic; } set { Set(ref indexTraffic, value); } }
        public int T_sl;
        /// <summary>
        /// The default 205 equals countDays of district 1, the district that NumOfMap gives by
        /// default.
        /// </summary>
        private int t_rdg = 205;
        public int T_rdg { get { return t_rdg; } set { Set(ref t_rdg, value); } }
        #endregion

        public void serialize(string path)
        {
            // This writes everything reachable from this object, including Варианты and their
            // calc, except fields marked NonSerialized. Every type reached therefore has to be
            // [Serializable].
            BinarySerialization.WriteToBinaryFile(path, this);
        }

        /// <summary>
        /// Район, объект, зона с подзоной и тип одежды. Пункты списка зон: I1-I3, II1-II6,
        /// III1-III3, IV, V; у зон IV и V подзоны нет (0).
        /// </summary>
        public void getDataFromCommonTab(MainWindow w)
        {
            RegionName = w.txtРайонПроект.Text.Trim();
            ObjectName = w.txtНаимОб.Text.Trim();

            // The two parallel arrays are indexed by the item's position in cmBoxДорКлЗ. For
            // example, index 4 gives zone 2 and subzone 2 (II2), and index 12 gives zone 4 with
            // subzone 0 (IV).
            int[] zones = { 1, 1, 1, 2, 2, 2, 2, 2, 2, 3, 3, 3, 4, 5 };
            int[] podZones = { 1, 2, 3, 1, 2, 3, 4, 5, 6, 1, 2, 3, 0, 0 };
            // No selection (-1) is treated as I1. An index above 13 would run past both arrays.
            int index = Math.Max(0, w.cmBoxДорКлЗ.SelectedIndex);
            D_klim_zone = zones[index];
            Pod_zone = podZones[index];
            D_klim_zone_fulltext = itemText(w.cmBoxДорКлЗ);
            // D_klim_zone runs from 1 to 5, so subtracting 1 picks its Roman numeral; zone 4 gives
            // "IV".
            D_klim_zone_text = new[] { "I", "II", "III", "IV", "V" }[D_klim_zone - 1];
            // Subzone 0, used for zones IV and V, is shown as "-".
            Pod_zone_text = Pod_zone == 0 ? "-" : Pod_zone.ToString();

            Type_dor_od = Math.Max(0, w.cmBoxТип.SelectedIndex) + 1;
            Type_dor_od_text = itemText(w.cmBoxТип);
        }

        public void getDataFromCatalogTab(MainWindow w)
        {
            // Math.Max(0, …) turns an empty selection (-1) into the first item before the +1, so
            // the code is at least 1.
            Kat_dor = Math.Max(0, w.ComboBox_Cat.SelectedIndex) + 1;
            Kat_dor_text = itemText(w.ComboBox_Cat);
            Skor = Math.Max(0, w.ComboBox_Skor.SelectedIndex) + 1;
            Skor_text = itemText(w.ComboBox_Skor);
            isSkor = w.checkBox_Skor.IsChecked == true;
            K_nad_text = itemText(w.ComboBox_Lev);
            // Parse runs before SNp_text is assigned. Empty or non-numeric text throws
            // FormatException, which leaves SNp_text as it was while the category and speed fields
            // above are already updated.
            SNp = double.Parse(w.txtСуммарноеЧисло.Text.Trim(), CultureInfo.InvariantCulture);
            SNp_text = w.txtСуммарноеЧисло.Text.Trim();
        }

        public void getDataFromSolveTab(MainWindow w)
        {
            // Rasch_nagr_os stays 0-based (0 = A1), unlike the 1-based codes that follow.
            Rasch_nagr_os = Math.Max(0, w.ComBox_РасчНагр.SelectedIndex);
            Rasch_nagr_os_text = itemText(w.ComBox_РасчНагр);
            Type_relief = Math.Max(0, w.ComBox_ТипМест.SelectedIndex) + 1;
            Type_relief_text = itemText(w.ComBox_ТипМест);
            Zone_uvl = Math.Max(0, w.ComBox_СхемаУвл.SelectedIndex) + 1;
            Zone_uvl_text = itemText(w.ComBox_СхемаУвл);
            K_nad_index = Math.Max(0, w.ComboBox_Коэф.SelectedIndex) + 1;
            Konstr_osob_index = Math.Max(0, w.ComboBox_КонстрОсоб.SelectedIndex);
            Konstr_osob_text = CalculationCommonVariable.tab_Konstr_osob[Konstr_osob_index];
            double popravka;
            // NumberStyles.Float allows no group separators, so "1,5" fails to parse. Any text
            // that fails becomes a correction of 0 instead of an exception.
            Popravka_vlazh = double.TryParse(w.TextBoxПоправкаНаВлажность.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out popravka) ? popravka : 0;
            Iznos = w.checkBox_Iznos.IsChecked == true;
            IsLetterIzgib = w.checkBox_IsLetterIzgib.IsChecked == true;
            k_v_text = k_v.ToString(CultureInfo.InvariantCulture);
            СountLanesText = (Lanes_of_road_selected_index + 1).ToString();
        }

        private static string itemText(ComboBox comboBox)
        {
            // A list filled with ComboBoxItem elements gives their Content, and a bound list gives
            // the item itself. With no selection, Convert.ToString(null) returns an empty string.
            ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
            return item != null ? Convert.ToString(item.Content) : Convert.ToString(comboBox.SelectedItem);
        }

        /// <summary>
        /// Set always assigns and raises PropertyChanged, even for an equal value. CallerMemberName
        /// fills in the calling property's name, so setters pass only the field and the value.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
