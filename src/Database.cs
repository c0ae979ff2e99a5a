/*
 * Loads road structure variants from a local SQLite file and attaches candidate materials to each
 * layer. getData picks one of two SQL queries from the summary's isSkor flag. It binds the climate
 * zone, road category, reliability level and the SNp value, and turns each result row into a
 * VariantLayer whose ml column becomes an integer array of material ids. Reusing one connection
 * that it reopens for each query, it then fetches the material records and the layer names for
 * every row. getKlass turns skrd and N into the class number that the isSkor query matches, and
 * any failure leaves allVariantsLayers as an empty list.
 */
namespace RoadApp
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Windows.Controls;

    public class DataBase
    {
        /// <summary>
        /// Holds one entry per layer row rather than per variant, so a variant with three layers
        /// adds three entries that share the same id; it is null until getData first runs and is
        /// replaced by a new list on each call.
        /// </summary>
        public List<VariantLayer> allVariantsLayers;

        /// <summary>
        /// Keeps the SQL text of the last getData call; it is rebuilt on every call, so setting it
        /// from outside does not change the next query.
        /// </summary>
        public string query;

        /// <summary>
        /// Reads D_klim_zone, Kat_dor, K_nad_text and SNp from the summary, plus Skor when isSkor
        /// is true; both queries keep rows where SNp is at least nott and strictly below ndo, so
        /// SNp 5 fits nott 3 with ndo 7 but not ndo 5.
        /// </summary>
        public void getData(Summary summary)
        {
            int zone = summary.D_klim_zone;

            // True selects the catn query, which needs the extra @klass parameter bound further
            // down; anything else selects the catalogm query.
            if (summary.isSkor == true)
            {
                // Besides the shared filters, k is matched by substring, so klass 2 builds the
                // pattern '%2%' and any k text containing that digit passes. The outer IN keeps
                // only ids whose surviving layers form a full run: with nl 1, 2, 3 the max and
                // count are both 3 and the id stays, but if only nl 1 and 3 survive, max 3 differs
                // from count 2 and the whole id is dropped.
                query = "SELECT distinct pzp.id, pzp.nm, pzp.nl, pzp.lr, pzp.h1, pzp.h2, pzp.ndo, pzp.nott, cast(pzp.m as varchar) ml FROM"
                + " (SELECT catn.id, catn.nm, catn.nl, catn.lr, catn.h1, catn.h2, catn.ndo, catn.nott, catn.m FROM catn"

                // Климатическая зона
                + " WHERE catn.dkz = @zone"

                // Категория дороги
                + " AND catn.kat = @kat"

                // Уровень надежности
                + " AND catn.un = @un"

                // Кумулятивное воздействие за индивидуальный срок службы дорожной конструкции
                + " AND @snp >= catn.nott"
                + " AND catn.ndo > @snp"

                //Skor
                + " AND k LIKE '%' || @klass || '%' "

                + " ORDER BY id, nl) AS pzp"

                + " WHERE pzp.id IN"
                + "(SELECT pzp1.id "
                + " FROM (SELECT ct.id, ct.nl FROM catn AS ct"

                // Климатическая зона
                + " WHERE ct.dkz = @zone"

                // Категория дороги
                + " AND ct.kat = @kat"

                // Уровень надежности
                + " AND ct.un = @un"

                + " AND @snp >= ct.nott"
                + " AND ct.ndo > @snp"

                //Skor
                + " AND k LIKE '%' || @klass || '%' "

                + " ORDER BY ct.id, ct.nl) AS pzp1"

                + " GROUP BY pzp1.id"
                + " HAVING max(pzp1.nl)=count(*));";
            }
            else
            {
                // Builds each layer from the joined tables and uses group_concat to fold all
                // p_l_m.ml values of one layer into comma-separated text, so ids 4, 9 and 12
                // become "4,9,12", which the reader later splits back into an array; rows come out
                // ordered by variant id, then layer number.
                query = "SELECT DISTINCT catalogm.id, catalogm.nm, pack_layersm.nl, layroles.lr, pack_layersm.h1, pack_layersm.h2, catalogm.ndo, catalogm.nott, group_concat(p_l_m.ml) ml"
                        + " FROM catalogm"
                        + " JOIN pack_layersm ON catalogm.id = pack_layersm.id"
                        + " JOIN layroles ON layroles.idlr = pack_layersm.nazn"
                        + " JOIN p_l_m ON (pack_layersm.id = p_l_m.id AND  pack_layersm.nl = p_l_m.nl)"
                        + " WHERE catalogm.dkz = @zone"

                        // Категория дороги
                        + " AND catalogm.kat = @kat"

                        // Уровень надежности
                        + " AND catalogm.un = @un"

                        // Кумулятивное воздействие за индивидуальный срок службы дорожной конструкции
                        + " AND @snp >= catalogm.nott"
                        + " AND catalogm.ndo > @snp"

                        + " GROUP BY catalogm.id, catalogm.nm, pack_layersm.nl, layroles.lr, pack_layersm.h1, pack_layersm.h2, catalogm.nott, catalogm.ndo"
                        + " ORDER BY catalogm.id ASC, pack_layersm.nl ASC;";
            }

            // Writes the chosen SQL to the debug output with its @ placeholders, not the bound
            // values.
            System.Diagnostics.Debug.Print(query);

            try
            {
                // The relative data source resolves against the process working directory.
                // создание соединения
                using (SQLiteConnection dbcon = new SQLiteConnection("Data Source=source.db; Version=3;")) {
                        dbcon.Open();
                            using (SQLiteCommand command = new SQLiteCommand(query, dbcon))
                            {
                            // Summary values are bound as parameters rather than spliced into the
                            // SQL text.
                            command.Parameters.AddWithValue("@zone", zone);
                            command.Parameters.AddWithValue("@kat", summary.Kat_dor);
                            command.Parameters.AddWithValue("@un", summary.K_nad_text);
                            command.Parameters.AddWithValue("@snp", summary.SNp);
                            if (summary.isSkor == true)
                            {
                                // @klass exists only in the catn query, so it is bound only in
                                // that branch; a getKlass result of -1 yields the pattern '%-1%'.
                                command.Parameters.AddWithValue("@klass", getKlass(summary.Skor, summary.SNp));
                            }

                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                // The list is created only once the reader is open. If opening or
                                // executing fails, the outer catch leaves it empty.
                                allVariantsLayers = new List<VariantLayer>();

                                while (reader.Read()) // построчное чтение
                                {
                                    try
                                    {
                                        VariantLayer variantLayer = new VariantLayer();
                                        // Integer columns are read as 64-bit and narrowed, so a
                                        // value outside the int range makes Convert.ToInt32 throw
                                        // OverflowException, and a NULL makes the typed getter
                                        // throw; either way the load ends with an empty list.
                                        variantLayer.id = Convert.ToInt32(reader.GetInt64(0));
                                        variantLayer.nm = reader.GetString(1); // текстовое поле
                                        variantLayer.nl = Convert.ToInt32(reader.GetInt64(2));
                                        variantLayer.lr = reader.GetString(3);
                                        variantLayer.h1 = Convert.ToInt32(reader.GetInt64(4));
                                        variantLayer.h2 = Convert.ToInt32(reader.GetInt64(5));
                                        variantLayer.ndo = Convert.ToInt32(reader.GetInt64(6));
                                        variantLayer.not = Convert.ToInt32(reader.GetInt64(7));

                                        string _ml = reader.GetString(8);
                                        string[] _mls = _ml.Split(',');
                                        // Parsing follows the comma-separated form: "4,9,12" gives
                                        // {4, 9, 12} and idm 4, while a piece that is not a whole
                                        // number throws FormatException.
                                        int[] _milists = Array.ConvertAll(_mls, int.Parse);
                                        variantLayer.idm = _milists[0];
                                        variantLayer.ml = _milists;
                                        // Placeholder label that the l_materials lookup below
                                        // overwrites for every row once the material query
                                        // succeeds.
                                        variantLayer.shortname = "Материал";

                                        allVariantsLayers.Add(variantLayer);
                                    }
                                    catch (Exception exception)
                                    {
                                        // The rethrow ends the read loop and reaches the outer
                                        // catch, which prints the message and empties the list.
                                        throw exception;
                                    }
                                }
                            }

                            // Closing here lets the same connection object be reopened for each
                            // per-layer query in the loop below, where every query calls Open
                            // first and Close after.
                            dbcon.Close();
                    }

                                 // Отбор материала по слоям

                                for (int i = 0; i < allVariantsLayers.Count; i++)
                        {
                            // The IN list is built by joining the layer's parsed integer ids, so
                            // {4, 9, 12} becomes "4, 9, 12".
                            string _listIdMaterials = String.Join(", ", allVariantsLayers[i].ml.Select(x => x.ToString()).ToArray());
                            // Maps each listed l_materials id through lmat_cmat to its c_materials
                            // records, so one layer id can yield several materials; sorting by
                            // material idm decides which one becomes the default selection.
                            string materialQuery = "SELECT cm.idml, material.*, category.shortname, category.fnm, spr_mat_nazv.ima FROM l_materials as category, c_materials as material, spr_mat_nazv, lmat_cmat as cm WHERE cm.idml IN (" + _listIdMaterials
                                + ") AND cm.idmc = material.idm AND cm.idml = category.idm AND spr_mat_nazv.idm = material.idm ORDER BY material.idm ASC";

                            dbcon.Open();

                            using (SQLiteCommand command = new SQLiteCommand(materialQuery, dbcon))
                            {
                                using (SQLiteDataReader readerMaterial = command.ExecuteReader())
                            {
                                    List<int> _idMaterials = new List<int>();
                                    List<string> _stringMaterials = new List<string>();
                                    List<с_material> _materials = new List<с_material>();
                                    while (readerMaterial.Read()) // построчное чтение
                                {
                                        // Columns are looked up by name, so material.* must keep
                                        // supplying idm, nm, mat and the numeric columns read
                                        // below; a missing name throws and empties the whole list.
                                        int m_idm = Convert.ToInt32(readerMaterial["idm"]);
                                        string m_nm = Convert.ToString(readerMaterial["nm"]);
                                        string m_ima = Convert.ToString(readerMaterial["ima"]);
                                        // A NULL mat defaults to 1 and is stored as both mat and
                                        // matBase.
                                        int m_mat = readerMaterial["mat"] != System.DBNull.Value ? Convert.ToInt32(readerMaterial["mat"]) : 1;

                                        _idMaterials.Add(m_idm);
                                        _stringMaterials.Add(m_nm);
                                        // NULL numeric columns fall back to fixed defaults: 0 for
                                        // the e values, ei, m, a2 and a34, 9.8 for r0, 2100 for ro
                                        // and 0.25 for nu. Unlike the others, r0 is unboxed with a
                                        // direct cast instead of Convert, so it succeeds only when
                                        // the stored value is a double.
                                        _materials.Add(
                                            new с_material
                                            {
                                                idm = m_idm,
                                                nm = m_nm,
                                                ima = m_ima,
                                                e10 = readerMaterial["e10"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["e10"]) : 0,
                                                e20 = readerMaterial["e20"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["e20"]) : 0,
                                                e30 = readerMaterial["e30"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["e30"]) : 0,
                                                e40 = readerMaterial["e40"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["e40"]) : 0,
                                                e50 = readerMaterial["e50"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["e50"]) : 0,

                                                ei = readerMaterial["ei"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["ei"]) : 0,
                                                m = readerMaterial["m"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["m"]) : 0,
                                                a2 = readerMaterial["a2"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["a2"]) : 0,
                                                a34 = readerMaterial["a34"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["a34"]) : 0,
                                                mat = m_mat,
                                                matBase = m_mat,
                                                r0 = readerMaterial["r0"] != System.DBNull.Value ? (double)readerMaterial["r0"] : 9.8,
                                                ro = readerMaterial["ro"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["ro"]) : 2100,
                                                nu = readerMaterial["nu"] != System.DBNull.Value ? Convert.ToDouble(readerMaterial["nu"]) : 0.25,
                                            });
                                    }
                                    // Every layer entry gets its own freshly built list, even when
                                    // layers of different variants share material ids; the default
                                    // selection is the material with the smallest idm because of
                                    // the ORDER BY.
                                    allVariantsLayers[i].materials = _materials;
                                    // If no material row matches, indexing [0] throws. The outer
                                    // catch then empties the list, so no variant is offered
                                    // without its materials.
                                    allVariantsLayers[i].selectedMaterial = _materials[0];

                                    }

                                dbcon.Close();
                            }

                            // A second lookup over the same id list collects the full names from
                            // l_materials for the layer's label.
                            string shortname = "SELECT l_materials.* FROM l_materials WHERE idm IN (" + _listIdMaterials
                                               + ")";

                            dbcon.Open();

                            using (SQLiteCommand command = new SQLiteCommand(shortname, dbcon))
                            {
                                using (SQLiteDataReader readerLMaterial = command.ExecuteReader())
                                {
                                    List<String> _shorts = new List<string>();
                                    while (readerLMaterial.Read()) // построчное чтение
                                    {
                                        string l_fnm = Convert.ToString(readerLMaterial["fnm"]);
                                        _shorts.Add(l_fnm.Trim());
                                    }

                                    // Trimmed names are joined with the Russian word for "or", so
                                    // two rows "A" and "B" give "A или B" and a single row gives
                                    // just its name.
                                    allVariantsLayers[i].shortname = String.Join(" или ", _shorts.ToArray());
                                }

                                dbcon.Close();
                            }
                        }
                }
        }
            catch (Exception ex) {
              // Only the message goes to the console, and any partly built list is discarded, so
              // callers see either every row with its materials and label or nothing.
              Console.WriteLine(ex.Message);
              allVariantsLayers = new List<VariantLayer>();
            }
        }

        /// <summary>
        /// Maps skrd and N to the class number matched against k. For example, N = 2 gives 3 for
        /// any skrd; N = 5 gives 2 with skrd 4 and 3 with skrd 3; N = 10 gives 1 with skrd 2 and 2
        /// with skrd 3; N = 20 gives 1. In the two middle bands, an skrd outside 1 to 4 leaves the
        /// initial -1.
        /// </summary>
        public int getKlass(int skrd, double N)
        {
            int class_ = -1;
            if (N < 3.0)
            {
                class_ = 3;
            }
            else if (N >= 0.0 && N < 7.0)
            {
                switch (skrd)
                {
                    case 1:
                    case 4:
                        class_ = 2;
                        break;

                    case 2:
                    case 3:
                        class_ = 3;
                        break;
                }
            }
            else if (N >= 7.0 && N < 15.0)
            {
                switch (skrd)
                {
                    case 1:
                    case 2:
                    case 4:
                        class_ = 1;
                        break;

                    case 3:
                        class_ = 2;
                        break;
                }
            }
            else
            {
                class_ = 1;
            }

            return class_;
        }
    }
}
