using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RoadApp
{
    /// <summary>
    /// Data of the comparison tab: for the cell last clicked in a variant's НДС table
    /// (summary.NdsPointIndex, summary.NdsParameterIndex) the value of that point and parameter
    /// for every ticked variant that has НДС results (its nodes were built by p_run_nds).
    /// </summary>
    public class DiagramNDSViewModel
    {
        /// <summary>Length in pixels of the bar with the largest value.</summary>
        public const double MaxBarLength = 300;

        public ObservableCollection<SeriesData> Series { get; private set; }

        public DiagramNDSViewModel(Summary summary)
        {
            Series = new ObservableCollection<SeriesData>();
            if (summary == null) return;

            int point = summary.NdsPointIndex;
            int parameter = summary.NdsParameterIndex;
            List<VariantTabSheet> variants = new List<VariantTabSheet>();
            foreach (VariantTabSheet v in summary.ВариантыОтмеченные)
            {
                if (v.calc != null && v.calc.Nodes.Count != 0) variants.Add(v);
            }
            if (variants.Count == 0) return;

            Calculation first = variants[0].calc;
            if (point < 0 || point >= first.Nds_names_point.Length || parameter < 0 || parameter >= first.Nds_names_parameters.Length) return;

            ObservableCollection<NdsComparisonBar> items = new ObservableCollection<NdsComparisonBar>();
            double max = 0;
            foreach (VariantTabSheet v in variants)
            {
                double value = v.calc.Nds_result[point, parameter];
                items.Add(new NdsComparisonBar
                {
                    Category = $"Вариант {v.Номер}",
                    Number = value,
                    NumberText = v.calc.Nds_result_text[point, parameter] ?? value.ToString()
                });
                max = Math.Max(max, Math.Abs(value));
            }
            foreach (NdsComparisonBar item in items)
            {
                item.BarLength = max > 0 ? Math.Abs(item.Number) / max * MaxBarLength : 0;
            }

            Series.Add(new SeriesData
            {
                SeriesDisplayName = $"{first.Nds_names_parameters[parameter]} в точке {first.Nds_names_point[point]}",
                SeriesDescription = "Сравнение вариантов",
                Items = items
            });
        }
    }
}
