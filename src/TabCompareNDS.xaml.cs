/*
 * Hosts the NDS comparison chart and keeps it in step with the cell selected in the NDS table. The
 * control binds to the summary of the main window it receives. It rebuilds the chart's view model
 * whenever the summary reports a new point or parameter index.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using MahApps.Metro.Controls;

namespace RoadApp
{
    /// <summary>
    /// Interaction logic for TabCompareNDS.xaml
    /// </summary>
    public partial class TabCompareNDS : MetroContentControl
    {
        public MainWindow context;

        public TabCompareNDS(MainWindow c)
        {
            this.context = c;
            InitializeComponent();

            this.DataContext = c.summary;
            // The chart gets its own view model, built from the summary's current state.
            this.chartNDS.DataContext = new DiagramNDSViewModel(c.summary);

            // Both index events lead to the same full rebuild. The summary holds these handlers,
            // and through them a reference to this control.
            context.summary.NdsParameterIndexChanged += UpdateTabCompareNDS; 
            context.summary.NdsPointIndexChanged += UpdateTabCompareNDS; 

        }

        private void UpdateTabCompareNDS(object sender, EventArgs e)
        {
            this.chartNDS.DataContext = new DiagramNDSViewModel(context.summary);
        }


    }
}
