/*
 * Holds one serializable layer of a calculation construction: its number, thickness H, type,
 * material values and two flags, kept as plain fields or simple properties with no checks.
 */
using System;

namespace RoadApp
{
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
        /// Both flags start false; CalculationConstruction.additionalLayer returns the first layer
        /// whose isAdditional is true.
        /// </summary>
        public bool isAdditional = false;
        public bool isGrunt = false;
    }


}
