using System;

namespace RoadApp
{
    /// <summary>
    /// Marked [Serializable] so a layer can be saved along with its construction; every field here
    /// becomes part of the stored form.
    /// </summary>
    [Serializable]
    public class CalculationLayer
    {
        private int num;
        public int Num
        {
            get { return num; }
            set { num = value; }
        }
        private double h;
        public double H
        {
            get { return h; }
            set { h = value; }
        }

        public int Type; //тип слоя
        public string textSummary
        {
            get
            {
                // Numbers are formatted with the current culture, so the decimal separator follows
                // the system settings. M_st, Egr, Type and the two flags are left out of the
                // summary.
                string TEXT = string.Format("Mat {0} (Материал слоя)", Mat)
                    + "\nName: " + Name + " (Описание материала слоя)"
                    + "\nNic: " + Nic + " (Псевдоним материала для отчета)"
                    + "\n" + string.Format("Es: {0:f0}", Es)
                    + "\n" + string.Format("Esd: {0:f0}", Esd)
                    + "\n" + string.Format("Et: {0:f0}", Et)
                    + "\n" + string.Format("R0: {0:f2}", R0)
                    + "\n" + string.Format("M: {0:f2}", M)
                    + "\n" + string.Format("Alfa: {0:f2}", Alfa)
                    + "\n" + string.Format("Nu: {0:f2}", Nu)
                    + "\n" + string.Format("Ro: {0:f0}", Ro)
                    + "\n" + string.Format("Fis: {0:f1}", Fis)
                    + "\n" + string.Format("Fid: {0:f1}", Fid)
                    + "\n" + string.Format("M_sz: {0:f2}", M_sz)
                    + "\n";
                return TEXT;
            }
        }
        public int Mat;
        public string Name;
        public string Nic;
        public double Es;
        public double Esd;
        public double Et;
        public double R0;
        public double M;
        public double Alfa;
        public double Nu;
        public double Ro;
        public double Fis;
        public double Fid;
        public double M_sz;
        public double M_st;
        public double Egr;

        /// <summary>
        /// Set on at most the one layer that additionalLayer is meant to find, since that property
        /// returns only the first match.
        /// </summary>
        public bool isAdditional = false;
        public bool isGrunt = false;
    }


}
