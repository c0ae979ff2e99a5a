/*
 * Checks the catalog selection that DataBase.getData makes from source.db for a Summary built from
 * a level text, a load SNp and an optional speed class, and the class that getKlass derives from
 * speed and load. Every test first switches the working directory to the output folder, because
 * DataBase opens the database by a relative path. The one test that edits a copy points the
 * directory at a temp folder and restores it in finally, so later tests in the collection still
 * read the shipped file.
 */
namespace RoadApp.Tests
{
    using System;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// The catalog selection on the shipped source.db, which the build copies into the test
    /// output. DataBase opens "source.db" relative to the working directory, so each test starts
    /// from the output folder; CalculationTests share the collection, as they read it too.
    /// </summary>
    [Collection("source.db")]
    public class DatabaseTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test and resets
        /// the directory even if an earlier test changed it.
        /// </summary>
        public DatabaseTests()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        /// <summary>
        /// Climate zone 2 and road category 3 are fixed, so every test here reads the same slice of
        /// the catalog. getData fills allVariantsLayers on the returned DataBase, which is what
        /// each test inspects.
        /// </summary>
        private static DataBase Select(string level, double snp, bool isSkor = false, int skor = 1)
        {
            DataBase dataBase = new DataBase();
            dataBase.getData(new Summary { D_klim_zone = 2, Kat_dor = 3, K_nad_text = level, SNp = snp, isSkor = isSkor, Skor = skor });
            return dataBase;
        }

        [Fact]
        public void SelectionReturnsVariantsLayersInOrderWithMaterials()
        {
            var layers = Select("0.95", 2.0).allVariantsLayers;

            // 12 rows with 3 distinct ids means three variants of four layers each; the next line
            // pins each variant's nl sequence to 1, 2, 3, 4 in that order.
            Assert.Equal(12, layers.Count);
            Assert.Equal(3, layers.Select(l => l.id).Distinct().Count());
            Assert.All(layers.GroupBy(l => l.id), v => Assert.Equal(new[] { 1, 2, 3, 4 }, v.Select(l => l.nl)));
            // Every layer starts with the first entry of its material list selected, and the check
            // compares references, not values.
            Assert.All(layers, l => Assert.Same(l.materials[0], l.selectedMaterial));

            // Because of the per-variant order checked above, index 1 is the layer with nl 2 of
            // the first variant.
            VariantLayer lower = layers[1];
            Assert.Equal("Нижний слой покрытия", lower.lr);
            Assert.Equal(new[] { 2, 3 }, lower.ml);
            Assert.Equal((7.0, 9.0, 1.0, 3.0), (lower.h1, lower.h2, lower.@not, lower.ndo));
            Assert.Equal("Асфальтобетон плотный крупнозернистый или Асфальтобетон пористый", lower.shortname);
            Assert.Equal(new[] { 2, 1, 1 }, lower.materials.Select(m => m.mat));
            Assert.Equal((3200.0, 4500.0, 9.8, 2400.0), (lower.selectedMaterial.e10, lower.selectedMaterial.ei, lower.selectedMaterial.r0, lower.selectedMaterial.ro));
            // Layers 1 to 3 of the first variant select materials 2, 1004 and 1004, the first
            // entries of their lists.
            Assert.Equal(new[] { 2, 1004, 1004 }, layers.Skip(1).Take(3).Select(l => l.selectedMaterial.mat));
        }

        [Fact]
        public void LayerWithoutMaterialRowsGivesNoVariantsRatherThanAPartialList()
        {
            // Works on a copy in a fresh temp folder, so the shipped source.db stays unchanged for
            // the other tests.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.Copy("source.db", Path.Combine(dir, "source.db"));
            using (SQLiteConnection db = new SQLiteConnection("Data Source=" + Path.Combine(dir, "source.db") + "; Version=3;"))
            {
                db.Open();
                // The material lists of the lower surface layer (ml 2 and 3) lose their rows.
                using (SQLiteCommand command = new SQLiteCommand("DELETE FROM lmat_cmat WHERE idml IN (@dense, @porous)", db))
                {
                    command.Parameters.AddWithValue("@dense", 2);
                    command.Parameters.AddWithValue("@porous", 3);
                    // Requiring at least one deleted row stops the test from passing on a database
                    // where those lists were already empty.
                    Assert.True(command.ExecuteNonQuery() > 0);
                }
            }
            try
            {
                // getData opens source.db relative to the working directory, so after this switch
                // it reads the edited copy.
                Directory.SetCurrentDirectory(dir);
                // Losing the materials of one layer empties the whole selection, not only that
                // layer.
                Assert.Empty(Select("0.95", 2.0).allVariantsLayers);
            }
            finally
            {
                // The directory is restored before the delete, because on Windows a folder cannot
                // be removed while it is the process's current directory.
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData(1, 2.0, new[] { 859, 860, 861 })]
        [InlineData(1, 10.0, new[] { 866 })]
        public void SpeedBranchKeepsVariantsOfTheSpeedClass(int skor, double snp, int[] ids)
        {
            // With isSkor set, each returned layer has exactly one material list and at least one
            // material.
            var layers = Select("0.95", snp, true, skor).allVariantsLayers;

            // Distinct keeps the order of first appearance, so the ids are compared in the order
            // the query returns them.
            Assert.Equal(ids, layers.Select(l => l.id).Distinct());
            Assert.All(layers, l => Assert.Single(l.ml));
            Assert.All(layers, l => Assert.NotEmpty(l.materials));
        }

        [Theory]
        [InlineData(1, 2.9, 3)]
        [InlineData(2, 3.0, 3)]
        [InlineData(4, 6.9, 2)]
        [InlineData(3, 7.0, 2)]
        [InlineData(2, 14.9, 1)]
        [InlineData(3, 15.0, 1)]
        [InlineData(0, 5.0, -1)]
        public void GetKlassByLoadAndSpeed(int skor, double snp, int klass)
        {
            // The rows combine speed and load. For example, speed 1 at load 2.9 gives class 3,
            // speed 3 at load 15.0 gives class 1, and speed 0 gives -1.
            Assert.Equal(klass, new DataBase().getKlass(skor, snp));
        }

        [Theory]
        [InlineData("0.93", 2.0, false)]
        [InlineData("0.95", 100.0, false)]
        [InlineData("0.95", 5.0, true)]
        public void InputsOutsideTheCatalogGiveNoVariants(string level, double snp, bool isSkor)
        {
            // An unknown level text, a load of 100, or the speed branch with speed 0 each give an
            // empty selection rather than an exception.
            Assert.Empty(Select(level, snp, isSkor, 0).allVariantsLayers);
        }
    }
}
