namespace RoadApp
{
    using System.Collections.Generic;

    /// <summary>
    /// One catalog layer of a typical construction as DataBase.getData reads it. Thicknesses
    /// h1 and h2 (cm) hold at the SNp bounds @not and ndo (millions); they are double so that
    /// prepareVariantsData interpolates between them without integer division.
    /// </summary>
    public class VariantLayer
    {
        public int id;
        public string nm;
        public int nl;
        public string lr;
        public double h1;
        public double h2;
        public double ndo;
        public double @not;
        public int idm;
        public int[] ml;
        public string shortname;
        public List<с_material> materials;
        public с_material selectedMaterial;
    }
}
