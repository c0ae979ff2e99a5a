namespace RoadApp
{
    using System;

    /// <summary>
    /// A catalog material (c_materials): moduli in MPa for the deflection (e10), shear by climate
    /// zone (e20..e50) and bending (ei) checks, fatigue parameters m and alpha (a2, a34), R0,
    /// density ro (kg/m3) and Poisson's ratio nu. mat below 1000 is a bound layer, 1001..1005
    /// a base; matBase keeps the catalog's mat when a grade changes mat.
    /// </summary>
    [Serializable]
    public class с_material
    {
        public int idm;
        public string nm;
        public string ima;
        public double e10;
        public double e20;
        public double e30;
        public double e40;
        public double e50;
        public double ei;
        public double m;
        public double a2;
        public double a34;
        public int mat;
        public int matBase;
        public double r0;
        public double ro;
        public double nu;
    }
}
