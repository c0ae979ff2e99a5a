/*
 * Builds a DXF drawing of road pavement variants using the netDxf library. The constructor does
 * all the work: it draws a header of project parameters at the origin, then one block per checked
 * variant whose calculation succeeded, moving a running y offset downward, and finally saves the
 * document. Each variant block comes from drawTableVariant, which draws a results table, a small
 * construction scheme inside that table, and an annotated construction scheme and calculation
 * scheme to its right. The calculation scheme's height sets the height of the table's soil row and
 * the spacing to the next block. The hatch helpers fill a rectangle given by any two opposite
 * corners, and setHatchByMaterial picks one of them from a layer's material code.
 */
using netDxf;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;
using RoadApp.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoadApp
{
    /// <summary>
    /// Holds the Summary and the Drawing being filled. All entities are added to drawing.document,
    /// and the file is produced only by saveFile at the end of the constructor.
    /// </summary>
    class DrawingPrepareFile
    {
        /// <summary>
        /// Source of the header texts and of the lookup object cv used for the additional-layer and
        /// soil row titles in drawTableVariant.
        /// </summary>
        public Summary summary;
        /// <summary>
        /// Target drawing. Every draw method adds entities to its document, and drawTable lays out
        /// Table objects on it.
        /// </summary>
        public Drawing.Drawing drawing;
        /// <summary>
        /// Builds and writes the whole drawing in one pass, so the output exists as soon as
        /// construction returns. Variants are read from summary.ВариантыОтмеченные in list order
        /// and stacked top to bottom.
        /// </summary>
        public DrawingPrepareFile(Summary summary, string fullPathName)
        {
            this.summary = summary;
            this.drawing = new Drawing.Drawing("Схема Вариантов дорожной одежды", fullPathName);
            this.drawTableMainParameters(summary, 0, 0);
            // The header ends 500 units below the origin: a 150-high first table plus a 350-high
            // second table of seven 50-unit rows. Starting at -800 leaves a 300-unit gap before
            // the first variant.
            int y = -800;
            foreach (VariantTabSheet variant in this.summary.ВариантыОтмеченные)
            {

                // Variants whose calculation did not succeed are skipped and do not move y, so the
                // next drawn variant takes their place.
                if (variant.calc.isSuccess)
                {
                    double heightVariantTable = this.drawTableVariant(variant, 0, y);
                    // Moves down by the block height plus a 500-unit gap. Convert.ToInt32 rounds
                    // the double to the nearest integer, with ties going to even. Example: a
                    // returned height of 525 moves y from -800 to -800 - 525 - 500 = -1825.
                    y += -1 * System.Convert.ToInt32(heightVariantTable) -500;
                }

            }
            // Called only after every entity is added, so the created document includes all
            // tables, schemes and hatches.
            saveFile();
        }
        /// <summary>
        /// Normalises a value for a table cell. With no argument it returns "-".
        /// </summary>
        public string prepareText(string text = "")
        {
            // Only leading and trailing asterisks, spaces and apostrophes are removed; inner ones
            // stay. Example: "'*Москва*'" becomes "Москва".
            char[] charsToTrim = { '*', ' ', '\'' }; string cleanString = text.Trim(charsToTrim);
            // A value made only of trim characters, such as " ** ", ends up empty and is shown as
            // "-", so a cell is never blank.
            cleanString = cleanString.Length == 0 ? "-" : cleanString;
            return cleanString;

        }
        /// <summary>
        /// Draws two header tables at (x, y): a two-column table with object, region and
        /// calculation type, then a four-column table of design parameters directly beneath it.
        /// </summary>
        public void drawTableMainParameters(Summary summary, double x = 0, double y = 0)
        {

            // Left column labels. Each row is 50 high, so this table is 150 high, which is why the
            // next table starts at y - 150.
            TableRows tableLeft = new TableRows { items = new List<TableRow> { new TableRow { text = "Наименование объекта", height = 50 }, new TableRow { text = "Район проектирования", height = 50 }, new TableRow { text = "Выполняемые расчеты", height = 50 }, } };

            TableRows tableRight = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = this.prepareText(summary.ObjectName), height = 50 },
                    new TableRow { text = this.prepareText(summary.RegionName), height = 50 },
                    new TableRow { text = "На упругий прогиб, сдвиг, изгиб, расчет НДС", height = 50 }

                }
            };
            // The column widths 400 + 1000 give a total width of 1400, the same as the four-column
            // table below, so both header tables line up.
            Table table = new Table
            {
                columns = new List<TableColumn> {
                    new TableColumn { rows = tableLeft, width = 400 },
                    new TableColumn { rows = tableRight, width = 1000 }


                },
                x = x,
                y = y


            };
            this.drawing.drawTable(table);
            // Labels and values for the second table come in two label/value column pairs. Each
            // pair has seven rows, so all four columns end at the same height.
            TableRows tableLeft1 = new TableRows { items = new List<TableRow> {
                new TableRow { text = "Дорожно-климатическая зона", height = 50 },
                new TableRow { text = "Дорожно-климатическая подзона", height = 50 },
                new TableRow { text = "Тип дорожной одежды", height = 50 },
                new TableRow { text = "Техническая категория дороги", height = 50 },
                new TableRow { text = "Скоростной режим работы", height = 50 },
                new TableRow { text = "Заданная надежность Kн", height = 50 },
                new TableRow { text = "Суммарное число приложений(млн.)", height = 50 },
            } };
            TableRows tableRight1 = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = this.prepareText(summary.D_klim_zone_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.Pod_zone_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.Type_dor_od_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.Kat_dor_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.Skor_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.K_nad_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.SNp_text), height = 50 }
                }
            };

            TableRows tableLeft2 = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Расчетная нагрузка на ось", height = 50 },
                    new TableRow { text = "Тип местности по рельефу", height = 50 },
                    new TableRow { text = "Схема увлажнения рабочего слоя", height = 50 },
                    new TableRow { text = "Конструктивные особенности", height = 50 },
                    new TableRow { text = "Коэф. НДС под спар. баллоном", height = 50 },
                    new TableRow { text = "Количество полос движения", height = 50 },
                    new TableRow { text = "Тип земляного полотна", height = 50 },
                }
            };

            // An index of 0 shows "Нет" instead of the text from summary.
            String konstr_osob_text_result = summary.Konstr_osob_index == 0 ? "Нет" : summary.Konstr_osob_text;

            // The last value row is prepareText(""), which yields "-". This keeps seven rows so
            // the grid matches tableLeft2.
            TableRows tableRight2 = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = this.prepareText(summary.Rasch_nagr_os_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.Type_relief_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.Zone_uvl_text), height = 50 },
                    new TableRow { text = this.prepareText(konstr_osob_text_result), height = 50 },
                    new TableRow { text = this.prepareText(summary.k_v_text), height = 50 },
                    new TableRow { text = this.prepareText(summary.СountLanesText), height = 50 },
                    new TableRow { text = this.prepareText(""), height = 50 },
                }
            };

            // The four columns are 400, 300, 400 and 300 wide, for a total of 1400. The value
            // columns are centred and the label columns use the default alignment.
            Table table1 = new Table
            {
                columns = new List<TableColumn> {
                    new TableColumn { rows = tableLeft1, width = 400 },
                    new TableColumn { rows = tableRight1, width = 300, align = "center" },
                    new TableColumn { rows = tableLeft2, width = 400 },
                    new TableColumn { rows = tableRight2, width = 300, align = "center" }


                },
                x = x + 0,
                y = y - 150


            };
            this.drawing.drawTable(table1);

        }
        /// <summary>
        /// Fills a rectangle with the Dots hatch. The corners are normalised with Min/Max, so any
        /// two opposite corners in any order give the same rectangle. This method is also the
        /// background for the triangle and circle patterns.
        /// </summary>
        public void setDotPattern(DxfDocument document, double x1, double y1, double x2, double y2, double scale = 150)
        {
            double x3 = Math.Min(x1, x2);
            double x4 = Math.Max(x1, x2);
            double y3 = Math.Min(y1, y2);
            double y4 = Math.Max(y1, y2);

            // The closed four-vertex polyline is only a hatch boundary path. It is not passed to
            // AddEntity here.
            LwPolyline lwPolyline = new LwPolyline();
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x3, y3));
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x3, y4));
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x4, y4));
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x4, y3));
            lwPolyline.IsClosed = true;

            List<HatchBoundaryPath> list = new List<HatchBoundaryPath>
                {
                    new HatchBoundaryPath(
                        new List<EntityObject>
                        {
                            lwPolyline,
                        }),

                };
            Hatch hatchDot = new Hatch(HatchPattern.Dots, list, false);
            hatchDot.Pattern.Scale = scale;

            // The hatch is added before CreateBoundary(true), so it already belongs to the
            // document when its boundary entities are created and linked.
            document.AddEntity(hatchDot);
            hatchDot.CreateBoundary(true);

        }

        /// <summary>
        /// Same rectangle and boundary handling as setDotPattern, but with the Line pattern turned
        /// 90 degrees, which gives vertical strokes. scale sets both the pattern spacing and the
        /// linetype scale. drawConstructionScheme passes 80, 160, 320 and so on, so stacked asphalt
        /// layers differ in spacing.
        /// </summary>
        public void setAsphaltConcretePattern(DxfDocument document, double x1, double y1, double x2, double y2, double scale = 150)
        {
            double x3 = Math.Min(x1, x2);
            double x4 = Math.Max(x1, x2);
            double y3 = Math.Min(y1, y2);
            double y4 = Math.Max(y1, y2);

            LwPolyline lwPolyline = new LwPolyline();
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x3, y3));
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x3, y4));
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x4, y4));
            lwPolyline.Vertexes.Add(new LwPolylineVertex(x4, y3));
            lwPolyline.IsClosed = true;

            List<HatchBoundaryPath> list = new List<HatchBoundaryPath>
                {
                    new HatchBoundaryPath(
                        new List<EntityObject>
                        {
                            lwPolyline,

                        }),

                };
            Hatch hatchAsf = new Hatch(HatchPattern.Line, list, false);
            hatchAsf.Pattern.Scale = scale;
            hatchAsf.Pattern.Angle = 90;
            hatchAsf.LinetypeScale = scale;

            document.AddEntity(hatchAsf);
            hatchAsf.CreateBoundary(true);

        }

        /// <summary>
        /// Draws dots first, then staggered rows of small downward-pointing triangles, 7 units wide
        /// and 7 deep. The flags add black fills on alternate triangles, a central circled letter,
        /// or both. The triangles inset 14 units from the left, right and bottom edges.
        /// </summary>
        public void setTrianglePattern(DxfDocument document, double x1, double y1, double x2, double y2, bool blackAndWhite = false, bool concrete = false, bool organic = false)
        {
            this.setDotPattern(document, x1, y1, x2, y2, 150);
            double x3 = Math.Min(x1, x2);
            double x4 = Math.Max(x1, x2);
            double y3 = Math.Min(y1, y2);
            double y4 = Math.Max(y1, y2);

            double step = 7;
            // The horizontal pitch between triangles in a row is 17.5. Odd rows start half of
            // that, 8.75, further right, which produces the staggered look.
            double delta = step * 2.5;


            double x3_point = x3 + step * 2;
            double x4_point = x4 - step * 2;
            double y3_point = y3 + step * 2;


            // The row count uses a 10.5-unit pitch, but rows are actually placed 14 apart. The
            // check below drops rows that would pass the top. Example: a rectangle 100 high gives
            // 9 candidate rows with y offsets 14, 28 and so on up to 126. Only offsets below 96.5
            // pass, so 6 rows are drawn.
            int numberOfRows = Convert.ToInt32(Math.Truncate((y4 - y3) / (step + step / 2)));
            int count = 0;
            for (int k = 0; k < numberOfRows; k++)
            {
                double pointX = k % 2 == 0 ? x3_point : x3_point + delta * 0.5;
                double currentPointX = pointX;
                double currentPointY = y3_point + k * step * 2;

                // Drops a row whose base would fall within half a step of the top edge.
                if (currentPointY < (y4 - step / 2))
                {
                    // Triangles are placed while their centre is left of x4 - 14. The last one can
                    // start just before that limit.
                    while (currentPointX < x4_point)
                    {
                        count++;
                        LwPolyline triangle = new LwPolyline();
                        triangle.Vertexes.Add(new LwPolylineVertex(currentPointX - step / 2, currentPointY));
                        triangle.Vertexes.Add(new LwPolylineVertex(currentPointX + step / 2, currentPointY));
                        triangle.Vertexes.Add(new LwPolylineVertex(currentPointX, currentPointY - step));
                        triangle.IsClosed = true;
                        // count runs across all rows, not per row. The black fill therefore
                        // alternates triangle by triangle through the whole pattern, including
                        // across row ends.
                        if (blackAndWhite && count % 2 == 0)
                        {

                            List<HatchBoundaryPath> list = new List<HatchBoundaryPath>
                                {
                                    new HatchBoundaryPath(
                                        new List<EntityObject>
                                        {
                                    triangle

                                        }),

                                };
                            Hatch hatchDot = new Hatch(HatchPattern.Solid, list, false);
                            hatchDot.Color = new AciColor(0, 0, 0);
                            document.AddEntity(hatchDot);
                            hatchDot.CreateBoundary(true);
                        }
                        // Advances the position before the triangle itself is added. The triangle
                        // already holds its vertex coordinates, so the order does not move it.
                        currentPointX += delta;
                        document.AddEntity(triangle);

                    }

                }

            }
            // For concrete or organic layers, a circle of radius 10 is drawn at the rectangle
            // centre. It gets a white solid fill, added after the dots and triangles, and a
            // 10-high centred letter: "Ц" when concrete is true, otherwise "К". concrete takes
            // precedence if both flags are set.
            if (concrete || organic)
            {

                double diameter = 10;
                Vector2 centerPoint = new Vector2(x3 + (x4 - x3) / 2, y3 + (y4 - y3) / 2);
                Circle circle = new Circle(centerPoint, diameter);
                document.AddEntity(circle);
                List<HatchBoundaryPath> list = new List<HatchBoundaryPath>
                                {
                                    new HatchBoundaryPath(
                                        new List<EntityObject>
                                        {
                                            circle

                                        }),

                                };
                Hatch hatchCircle = new Hatch(HatchPattern.Solid, list, false);
                hatchCircle.Color = new AciColor(255, 255, 255);
                document.AddEntity(hatchCircle);
                hatchCircle.CreateBoundary(true);
                string text = concrete ? "Ц" : "К";
                Text txt = new Text(text, centerPoint, 10);
                txt.Alignment = TextAlignment.MiddleCenter;
                document.AddEntity(txt);



            }



        }



        /// <summary>
        /// Fills a rectangle with touching circles of diameter 20 in staggered rows, without a dot
        /// background. Rows are spread so that the leftover height is shared equally between them.
        /// </summary>
        public void setSlagPattern(netDxf.DxfDocument document, double x1, double y1, double x2, double y2)
        {
            double x3 = Math.Min(x1, x2);
            double x4 = Math.Max(x1, x2);
            double y3 = Math.Min(y1, y2);
            double y4 = Math.Max(y1, y2);

            double diameter = 20;

            double delta = diameter;


            double x3_point = x3 + diameter / 2;
            double x4_point = x4;
            double y3_point = y3 + diameter / 2;


            // Example: a rectangle 90 high gives 4 rows. The leftover 10 is split into a 2.5 gap
            // per row, so the row centres sit at offsets 10, 32.5, 55 and 77.5. A rectangle under
            // 20 high gives no rows, and the loop does not run.
            int numberOfRows = Convert.ToInt32(Math.Truncate((y4 - y3) / (diameter)));

            double deltaOffset = (y4 - y3 - numberOfRows * diameter) / numberOfRows;
            double currentPointY = y3_point;
            for (int k = 0; k < numberOfRows; k++)
            {
                // Odd rows shift right by half a diameter, so each circle sits between two circles
                // of the row below.
                double pointX = k % 2 == 0 ? x3_point : x3_point + delta * 0.5;
                double currentPointX = pointX;

                if (currentPointY < y4)
                {
                    // Circles are placed while the centre is left of x4, so the last circle in a
                    // row can reach up to a radius past the right edge.
                    while (currentPointX < x4_point)
                    {
                        Vector3 center_point = new Vector3(currentPointX, currentPointY, 0);
                        Circle circle = new Circle(center_point, diameter / 2);
                        currentPointX += delta;
                        document.AddEntity(circle);

                    }
                    // The next row position grows only when a row was drawn.
                    currentPointY += diameter + deltaOffset;
                }

            }
        }


        /// <summary>
        /// Same dot background and row/column grid as setTrianglePattern, with the same 14-unit
        /// insets, 17.5 pitch, stagger and 10.5-versus-14 row check. Each cell holds a circle of
        /// radius 3.5 with a white solid fill.
        /// </summary>
        public void setCirclePattern(DxfDocument document, double x1, double y1, double x2, double y2)
        {

            this.setDotPattern(document, x1, y1, x2, y2, 150);
            double x3 = Math.Min(x1, x2);
            double x4 = Math.Max(x1, x2);
            double y3 = Math.Min(y1, y2);
            double y4 = Math.Max(y1, y2);

            double step = 7;
            double delta = step * 2.5;

            double x3_point = x3 + step * 2;
            double x4_point = x4 - step * 2;
            double y3_point = y3 + step * 2;


            int numberOfRows = Convert.ToInt32(Math.Truncate((y4 - y3) / (step + step / 2)));
            int count = 0;
            for (int k = 0; k < numberOfRows; k++)
            {
                double pointX = k % 2 == 0 ? x3_point : x3_point + delta * 0.5;
                double currentPointX = pointX;
                double currentPointY = y3_point + k * step * 2;

                if (currentPointY < (y4 - step / 2))
                {
                    while (currentPointX < x4_point)
                    {
                        count++;
                        Vector3 center_point = new Vector3(currentPointX, currentPointY, 0);
                        Circle circle = new Circle(center_point, step / 2);

                        // Each circle gets its own white solid hatch, added before the circle
                        // outline itself.
                        List<HatchBoundaryPath> list = new List<HatchBoundaryPath>
                                {
                                    new HatchBoundaryPath(
                                        new List<EntityObject>
                                        {
                                            circle

                                        }),

                                };
                        Hatch hatchCircle = new Hatch(HatchPattern.Solid, list, false);
                        hatchCircle.Color = new AciColor(255, 255, 255);
                        document.AddEntity(hatchCircle);
                        hatchCircle.CreateBoundary(true);
                        currentPointX += delta;
                        document.AddEntity(circle);

                    }
                }

            }
        }
        /// <summary>
        /// Chooses a hatch from the layer's material code. For an additional layer, the code is
        /// replaced according to variant.AdditionalLayer ranges: 1–4 gives dots, 5–9 gives
        /// triangles, and 10–13 gives the slag circles.
        /// </summary>
        public void setHatchByMaterial(DxfDocument document, VariantTabSheet variant, CalculationLayer layer, double x1, double y1, double x2, double y2)
        {
            // Plain layers use their own material code.
            int Mat = layer.Mat;
            if (layer.isAdditional)
            {
                // Values outside 1–13 keep layer.Mat.
                if (variant.AdditionalLayer >= 1 && variant.AdditionalLayer <= 4) Mat = 2000;
                // For an additional layer, AdditionalLayer picks the replacement code: 1–4 gives
                // 2000 (dots), 5–9 gives 1004 (plain triangles), and 10–13 gives 1003 (circles of
                // diameter 20).
                if (variant.AdditionalLayer >= 5 && variant.AdditionalLayer <= 9) Mat = 1004;
                if (variant.AdditionalLayer >= 10 && variant.AdditionalLayer <= 13) Mat = 1003;

            }

            // Codes 1001 to 1005 and 2000 each map to one pattern. Any other code, including
            // asphalt codes below 1000, draws no hatch here; drawConstructionScheme handles those
            // itself.
            switch (Mat)
            {
                case 1001:
                    // Code 1001 gives triangles with alternate black fills plus the circled "К".
                    this.setTrianglePattern(document, x1, y1, x2, y2, blackAndWhite: true, organic: true);
                    break;
                case 1002:
                    // Code 1002 gives unfilled triangles plus the circled "Ц".
                    this.setTrianglePattern(document, x1, y1, x2, y2, concrete: true);
                    break;
                case 1003:
                    this.setSlagPattern(document, x1, y1, x2, y2);
                    break;
                case 1004:
                    this.setTrianglePattern(document, x1, y1, x2, y2, blackAndWhite: false, organic: false);
                    break;
                case 1005:
                    this.setCirclePattern(document, x1, y1, x2, y2);
                    break;
                case 2000:
                    this.setDotPattern(document, x1, y1, x2, y2, 150);
                    break;

            }

        }

        /// <summary>
        /// Draws a layer stack to scale starting at (x, y) and going downward. Each layer gets its
        /// outline and hatch, a numbered bubble to the right, and a thickness dimension on the
        /// left, followed by an overall dimension and a row of diagonal strokes under the base.
        /// With withAnnotation set, it also adds a heading, a soil caption and a numbered legend of
        /// the variant's layers.
        /// </summary>
        public void drawConstructionScheme(VariantTabSheet variant, double x = 0, double y = -800, double widthConstruction = 200, bool withAnnotation = false)
        {
            // One unit of thickness, H * 100, is drawn as 5 drawing units.
            double scale = 5;
            double fontHeightMini = 10;
            double heightAll = 0;
            // heightLayer starts with 0, so each layer's thickness sits at index k + 1. The
            // drawing loop can then take the top offset from index k and the bottom offset from
            // index k + 1.
            List<double> heightLayer = new List<double> { 0 };
            // The last entry of Layers is left out of the drawn stack and of heightAll.
            for (int k = 0; k < variant.calc.Constr.Layers.Count - 1; k++)
            {
                CalculationLayer layer = variant.calc.Constr.Layers[k];
                heightAll += layer.H * 100;
                heightLayer.Add(layer.H * 100);
            }

            if (withAnnotation)
            {
                Text headText = new Text("Конструктивная схема", new Vector2(x + widthConstruction / 2, y + 50), fontHeightMini);
                headText.Alignment = TextAlignment.MiddleCenter;
                this.drawing.document.AddEntity(headText);
            }



            DimensionStyle dimensionStyle = new DimensionStyle("MyStyle");
            dimensionStyle.DimSuffix = "mm";
            dimensionStyle.LengthPrecision = 2;

            double height1 = 0;
            double height2 = 0;
            double height3 = 0;
            int countToStep = 1;
            // Starting hatch scale for asphalt layers. It doubles after each one, giving 80, 160,
            // 320 and so on, so adjacent asphalt layers look different.
            int countToHatch = 80;
            // height1 and height2 accumulate the top and bottom offsets of the current layer.
            // Example: thicknesses 5 and 20 give heightLayer [0, 5, 20]. Layer 0 runs from offset
            // 0 to 25, and layer 1 from 25 to 125, after multiplying by scale 5.
            for (int k = 0; k < heightLayer.Count - 1; k++)
            {
                CalculationLayer layer = variant.calc.Constr.Layers[k];
                height1 += heightLayer[k] * scale;
                height2 += heightLayer[k + 1] * scale;
                height3 = height1 + (height2 - height1) / 2;

                Line line1 = new Line(new Vector3(x, y - height1, 0), new Vector3(x + widthConstruction, y - height1, 0));
                Line line2 = new Line(new Vector3(x, y - height2, 0), new Vector3(x + widthConstruction, y - height2, 0));

                LwPolyline lwpolyline = new LwPolyline();
                lwpolyline.Vertexes.Add(new LwPolylineVertex(x, y - height1));
                lwpolyline.Vertexes.Add(new LwPolylineVertex(x, y - height2));
                lwpolyline.Vertexes.Add(new LwPolylineVertex(x + widthConstruction, y - height2));
                lwpolyline.Vertexes.Add(new LwPolylineVertex(x + widthConstruction, y - height1));
                lwpolyline.IsClosed = true;


                // Codes below 1000 get the vertical-line pattern. Higher codes go through
                // setHatchByMaterial, which may draw nothing for an unknown code.
                if (layer.Mat < 1000)
                {
                    this.setAsphaltConcretePattern(this.drawing.document, x, y - height1, x + widthConstruction, y - height2, countToHatch);
                    countToHatch = countToHatch * 2;
                }
                else
                {
                    this.setHatchByMaterial(this.drawing.document, variant, layer, x, y - height1, x + widthConstruction, y - height2);
                }


                // A 30-long horizontal leader at mid-height leads to a circle of radius 10 that
                // holds the layer's running number, starting at 1.
                double leaderLength = 30;
                Line leader = new Line(new Vector2(x + widthConstruction, y - height3), new Vector2(x + widthConstruction + leaderLength, y - height3));
                this.drawing.document.AddEntity(leader);
                double circleRadius = 10;
                Vector2 circleCenter = new Vector2(x + widthConstruction + leaderLength + circleRadius, y - height3);
                Circle circle = new Circle(circleCenter, circleRadius);
                this.drawing.document.AddEntity(circle);
                Text txtNumberLayer = new Text(String.Format("{0}", countToStep), circleCenter, fontHeightMini);
                txtNumberLayer.Alignment = TextAlignment.MiddleCenter;
                this.drawing.document.AddEntity(txtNumberLayer);
                countToStep++;

                Line line3 = new Line(new Vector3(x, y - height1, 0), new Vector3(x, y - height2, 0));
                Line line4 = new Line(new Vector3(x + widthConstruction, y - height1, 0), new Vector3(x + widthConstruction, y - height2, 0));

                this.drawing.document.AddEntity(line1);
                this.drawing.document.AddEntity(line2);
                this.drawing.document.AddEntity(line3);
                this.drawing.document.AddEntity(line4);

                // The same settings are reapplied on every pass to the one shared style object.
                // The "mm" suffix set above is cleared here before the first dimension is created.
                dimensionStyle.DimSuffix = "";
                dimensionStyle.LengthPrecision = 2;
                dimensionStyle.TextHeight = fontHeightMini;
                dimensionStyle.ArrowSize = fontHeightMini;
                dimensionStyle.ExtLineExtend = fontHeightMini / 2;
                dimensionStyle.ExtLineOffset = 10;
                dimensionStyle.TextOffset = 4;

                // The dimension measures the left side line3, offset 25, rotated 90 degrees.
                // UserText replaces the measured drawn length with the unscaled thickness.
                // Example: H = 0.05 is drawn 25 long but labelled "5".
                LinearDimension linearDimension = new LinearDimension(line3, 25, 90, Vector3.UnitZ, dimensionStyle);
                linearDimension.UserText = String.Format("{0:0.##}", heightLayer[k + 1]);
                this.drawing.document.AddEntity(linearDimension);

            }

            dimensionStyle.DimSuffix = "";
            dimensionStyle.LengthPrecision = 2;
            dimensionStyle.TextHeight = fontHeightMini;
            dimensionStyle.ArrowSize = fontHeightMini;
            dimensionStyle.ExtLineExtend = fontHeightMini / 2;
            dimensionStyle.ExtLineOffset = 10;
            dimensionStyle.TextOffset = 4;
            // The overall dimension sits 50 to the left of the stack and is labelled with the
            // unscaled total heightAll.
            LinearDimension linearDimensionAll = new LinearDimension(new Line(new Vector2(x, y), new Vector2(x, y - heightAll * scale)), 50, 90, Vector3.UnitZ, dimensionStyle);
            linearDimensionAll.UserText = String.Format("{0:0.##}", heightAll);
            this.drawing.document.AddEntity(linearDimensionAll);


            double xpoint = x;
            double lenShapka = 10;
            // Draws 45-degree strokes, 10 long, every 10 units along the base of the stack,
            // stopping within 10 of the right edge.
            while (xpoint < x + widthConstruction - lenShapka)
            {
                xpoint += lenShapka;
                Line lineShapka = new Line(new Vector2(xpoint, y - heightAll * scale), new Vector2(xpoint - lenShapka, y - heightAll * scale - lenShapka));
                this.drawing.document.AddEntity(lineShapka);

            }

            if (withAnnotation)
            {
                Text txtGrunt = new Text("Грунт земляного полотна", new Vector2(x + widthConstruction / 2, y - heightAll * scale - 30), fontHeightMini);
                txtGrunt.Alignment = TextAlignment.MiddleCenter;
                this.drawing.document.AddEntity(txtGrunt);


                TextStyle textStyle = TextStyle.Default;
                // The legend is placed 100 below the base and 50 left of the stack, is 800 wide,
                // and is anchored at its top-left corner.
                MText leaderText = new MText(new Vector3(x - 50, y - heightAll * scale - 100, 0), fontHeightMini, 800, textStyle);
                MTextFormattingOptions mTextFormattingOptions = new MTextFormattingOptions(leaderText.Style);
                mTextFormattingOptions.Aligment = MTextFormattingOptions.TextAligment.Default;
                leaderText.AttachmentPoint = MTextAttachmentPoint.TopLeft;
                int c = 1;
                foreach (var item in variant.Слои)
                {

                    // Each entry is numbered from 1 and ends with \P, the MText paragraph break.
                    // The list comes from variant.Слои, not from calc.Constr.Layers.
                    leaderText.Write(String.Format("{0}. ", c) + item.shortname + " (" + item.selectedMateial.nm + ")" + @"\P");
                    c++;
                }
                this.drawing.document.AddEntity(leaderText);
            }




        }

        /// <summary>
        /// Draws the calculation scheme as bands at the same scale as the construction scheme. It
        /// adds an extra 8-unit band for the last layer, labels each band with its Esd value, and
        /// attaches a leader to each top edge carrying Egr[k]. Egr and Layers must have at least
        /// Layers.Count entries. The returned value is used by drawTableVariant as the block
        /// height.
        /// </summary>
        public double drawLevelScheme(VariantTabSheet variant, double x = 0, double y = -800, double widthConstruction = 200, bool withAnnotation = false)
        {
            double scale = 5;
            double fontHeightMini = 10;
            double heightAll = 0;
            List<double> heightLayer = new List<double> { 0 };
            for (int k = 0; k < variant.calc.Constr.Layers.Count - 1; k++)
            {
                CalculationLayer layer = variant.calc.Constr.Layers[k];
                heightAll += layer.H * 100;
                heightLayer.Add(layer.H * 100);
            }
            // Appends the extra band, so the loop runs once per entry in Layers. The final pass, k
            // = Layers.Count - 1, describes the last layer.
            heightLayer.Add(8);
            if (withAnnotation)
            {
                Text headText = new Text("Расчетная схема", new Vector2(x + widthConstruction / 2, y + 50), fontHeightMini);
                headText.Alignment = TextAlignment.MiddleCenter;
                this.drawing.document.AddEntity(headText);
            }


            DimensionStyle dimensionStyle = new DimensionStyle("MyStyle");
            dimensionStyle.DimSuffix = "mm";
            dimensionStyle.LengthPrecision = 2;

            // Style for the Egr leaders: text 10 high with arrows 10 long.
            DimensionStyle dimStyle = new DimensionStyle("DimensionStyle")
            {
                TextHeight = 10,
                TextOffset = 4,
                ArrowSize = 10


            };

            double height1 = 0;
            double height2 = 0;
            double height3 = 0;
            for (int k = 0; k < heightLayer.Count - 1; k++)
            {
                height1 += heightLayer[k] * scale;
                height2 += heightLayer[k + 1] * scale;
                height3 = height1 + (height2 - height1) / 2;

                Line lineUP = new Line(new Vector3(x, y - height1, 0), new Vector3(x + widthConstruction, y - height1, 0));
                Line lineDown = new Line(new Vector3(x, y - height2, 0), new Vector3(x + widthConstruction, y - height2, 0));
                MText textName = new MText(new Vector3(x + widthConstruction / 2, y - height3, 0), 10, widthConstruction);
                textName.AttachmentPoint = MTextAttachmentPoint.MiddleCenter;

                // The leader starts at the band's upper right corner and points up and right by
                // (10, 20), carrying Egr[k] rounded to a whole number.
                Leader leader = new Leader(String.Format("Eпов = {0:f0} Мпа", variant.calc.Egr[k]),
                    new List<Vector2>
                    {
                        new Vector2(x + widthConstruction,y - height1),
                        new Vector2(x + widthConstruction+10,y - height1+20),
                    }, dimStyle);
                this.drawing.document.AddEntity(leader);

                Line lineLeft = new Line(new Vector3(x, y - height1, 0), new Vector3(x, y - height2, 0));
                Line lineRight = new Line(new Vector3(x + widthConstruction, y - height1, 0), new Vector3(x + widthConstruction, y - height2, 0));

                this.drawing.document.AddEntity(lineUP);
                // Inner bands get a bottom line, a numbered label and a thickness dimension. The
                // final band has none of these and is labelled "гр".
                if (k != heightLayer.Count - 2)
                {
                    this.drawing.document.AddEntity(lineDown);
                    textName.Write(String.Format("Eупр,{0:f0} = {1} МПа", k + 1, variant.calc.Constr.Layers[k].Esd));
                }
                else
                {
                    textName.Write(String.Format("Eупр,гр = {0:f0} МПа", variant.calc.Constr.Layers[k].Esd));

                }

                this.drawing.document.AddEntity(textName);
                DimensionStyle DimStyle = new DimensionStyle("ConstructionScheme");
                dimensionStyle.DimSuffix = "";
                dimensionStyle.LengthPrecision = 2;
                dimensionStyle.TextHeight = fontHeightMini;
                dimensionStyle.ArrowSize = fontHeightMini;
                dimensionStyle.ExtLineExtend = fontHeightMini / 2;
                dimensionStyle.ExtLineOffset = 10;
                dimensionStyle.TextOffset = 4;

                LinearDimension linearDimension = new LinearDimension(lineLeft, 25, 90, Vector3.UnitZ, dimensionStyle);
                linearDimension.UserText = String.Format("{0:0.##}", heightLayer[k + 1]);
                if (k != heightLayer.Count - 2)
                {
                    this.drawing.document.AddEntity(linearDimension);
                }
            }

            DimensionStyle DimStyle1 = new DimensionStyle("ConstructionScheme");
            dimensionStyle.DimSuffix = "";
            dimensionStyle.LengthPrecision = 2;
            dimensionStyle.TextHeight = fontHeightMini;
            dimensionStyle.ArrowSize = fontHeightMini;
            dimensionStyle.ExtLineExtend = fontHeightMini / 2;
            dimensionStyle.ExtLineOffset = 10;
            dimensionStyle.TextOffset = 4;
            // As in drawConstructionScheme, the overall dimension covers only the layers without
            // the last one, even though the extra band is drawn below it.
            LinearDimension linearDimensionAll = new LinearDimension(new Line(new Vector2(x, y), new Vector2(x, y - heightAll * scale)), 50, 90, Vector3.UnitZ, dimensionStyle);
            linearDimensionAll.UserText = String.Format("{0:0.##}", heightAll);
            this.drawing.document.AddEntity(linearDimensionAll);

            double allHeight = 0;
            // The returned height sums H * 100 over every layer, including the last one, times
            // scale. Example: H values 0.05, 0.2 and 0.5 return 5 × 75 = 375, while the overall
            // dimension is labelled 25.
            variant.calc.Constr.Layers.ForEach(layer =>
            {
                allHeight += layer.H * 100;
            });
            double total_height = (scale * allHeight);
            return total_height;
        }
        /// <summary>
        /// Estimates a table row height from text length, assuming 120 characters per line and 45
        /// units per line, with a minimum of 70. Examples: 50 characters give 1 line, 45, raised to
        /// 70. 130 characters give 2 lines, 90. An empty string gives 70.
        /// </summary>
        public int getHeightTableRow(string title)
        {
            int totalCharactersPerRow = 120;

            int totalCharacters = title.Length;
            int recommendedHeightForOneRow = 45;
            decimal div_result = (decimal)totalCharacters / totalCharactersPerRow;
            int numberRows = Convert.ToInt32(Math.Ceiling(div_result));
            int totalHeightRow = 70;
            if (numberRows * recommendedHeightForOneRow > 70)
            {
                totalHeightRow = numberRows * recommendedHeightForOneRow;
            }
            return totalHeightRow;
        }
        /// <summary>
        /// Draws one variant block with its top at y and returns the height the constructor uses to
        /// step down. The table runs from x to x + 1865. A small scheme is drawn inside its second
        /// column, and the annotated construction and calculation schemes are drawn to the right of
        /// it.
        /// </summary>
        public double drawTableVariant(VariantTabSheet variant, double x = 0, double y = -800)
        {
            // At x + 825 and width 200, this scheme falls inside the second table column, which
            // spans 700 to 1150. Starting 150 below y puts it under that column's 120-high header.
            this.drawConstructionScheme(variant, x + 825, y - 150, 200, withAnnotation: false);
            this.drawConstructionScheme(variant, x + 2000, y, 250, withAnnotation: true);
            double heightVariantTable = this.drawLevelScheme(variant, x + 2500, y, 250, withAnnotation: true);
            // The soil row grows when the calculation scheme is taller than 70 units per layer.
            // Example: a height of 375 with 3 layers gives a difference of 165, so topMarginSize
            // becomes 315. Without this, the soil row stays at 150.
            double diff = heightVariantTable - variant.calc.Constr.Layers.Count * 70;
            double differenceSize = diff > 0 ? diff : 0;
            int topMarginSize = 150 + Convert.ToInt32(differenceSize);
            int table_width = 2000;
            // The headline is centred at an absolute x of 1000, half of table_width, and 50 above
            // y.
            MText headline = new MText(new Vector3(table_width / 2, y + 50, 0), 10, table_width);
            headline.AttachmentPoint = MTextAttachmentPoint.TopCenter;
            headline.Write(String.Format("Вариант {0}. " + @"\P", variant.Номер) + variant.Наименование);
            this.drawing.document.AddEntity(headline);

            // Holds one height per left-column row after the header: one per Слои entry, then the
            // optional additional layer, then the soil row. The result columns index it by layer
            // position.
            List<int> heightRows = new List<int>();



            TableRows tableLeft = new TableRows { items = new List<TableRow> { new TableRow { text = "Наименование слоев и материалов" + @"\P" + "конструкции дорожной одежды", height = 120, align = "center" } } };
            int count = 1;
            int totalHeightRows = 0;
            foreach (VariantLayerGrid item in variant.Слои)
            {
                String title = String.Format("{0}. ", count) + item.Название + " - " + item.shortname + " (" + item.selectedMateial.nm + ")";
                tableLeft.items.Add(new TableRow { text = title, height = this.getHeightTableRow(title) });
                count++;
                int height = this.getHeightTableRow(title);
                totalHeightRows += height;
                heightRows.Add(height);
            }

            // The additional-layer title is taken from cv.Add_layer_text using Ad_type_add_layer
            // as a 1-based index.
            if (variant.calc.Constr.IsAdditionalLayer)
            {
                String titleLayer = this.summary.cv.Add_layer_text[variant.calc.Ad_type_add_layer - 1];
                tableLeft.items.Add(new TableRow { text = titleLayer, height = this.getHeightTableRow(titleLayer) });
                count++;
                int height = this.getHeightTableRow(titleLayer);
                totalHeightRows += height;
                heightRows.Add(height);
            }
            String titleGrunt = this.summary.cv.SetGruntLayerName(this.summary.Grunt);
            // The soil row uses topMarginSize rather than a text-based height, so it stretches
            // with the calculation scheme.
            tableLeft.items.Add(new TableRow { text = titleGrunt, height = topMarginSize });
            count++;
            totalHeightRows += topMarginSize;
            heightRows.Add(topMarginSize);

            // The second data row is left empty and spans all layer rows. The small construction
            // scheme drawn above fills that space.
            TableRows tableStep = new TableRows { items = new List<TableRow> {
                new TableRow { text = "Схема конструкции"+ @"\P" + "дорожной одежды.\\PТолщина, см", height = 120, align = "center" },
                new TableRow { text = "", height = totalHeightRows, align = "center" }

            }
            };
            // A 50-high header over a blank cell 70 taller than the layer rows. tableModulTable is
            // drawn over it at y - 50 with the same total width of 375. Its 70-high header brings
            // the combined header to 120, matching the other columns.
            TableRows tableName = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Расчетные характеристики", height = 50, align = "center" },
                    new TableRow { text = "", height = totalHeightRows+70, align = "center" }
                }
            };
            TableRows tableObsheModul = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Упругий"+ @"\P" + "прогиб, МПа", height = 70 }



                }
            };
            TableRows tableSdvigModul = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Сдвиг, МПа", height = 70 }



                }
            };
            TableRows tableIzgModul = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Изгиб, МПа", height = 70 }



                }
            };
            String textUprug = "";
            String textSdvig = "";
            String textIzg = "";
            int countHeight = 0;
            // Adds one row per calculation layer to each of the three modulus columns. Soil layers
            // use topMarginSize and others use heightRows at the same index, so Layers must be in
            // the same order as the left-column rows.
            foreach (CalculationLayer item in variant.calc.Constr.Layers)
            {

                textUprug = String.Format("Eупр = {0:f0}", item.Es);
                tableObsheModul.items.Add(new TableRow { text = textUprug, height = item.isGrunt ? topMarginSize : heightRows[countHeight] });

                textSdvig = String.Format("Eсдв = {0:f0}", item.Esd);
                // The last layer's shear cell also shows the required and calculated coefficients
                // and the margin, using index 0 of K_sd and K_sd_zap. The margin is the fraction
                // times 100 rounded to a whole percent. Example: 0.123 gives "Запас = 12%".
                if (countHeight == variant.calc.Constr.Layers.Count - 1)
                {
                    textSdvig = String.Format("Eсдв = {0:f0}" + @"\P" + "Kтр = {1:f3}" + @"\P" + "Kрасч = {2:f3}" + @"\P" + "Запас = {3:f0}%", item.Esd, variant.calc.Ktab_sd, variant.calc.K_sd[0], variant.calc.K_sd_zap[0] * 100);
                }

                tableSdvigModul.items.Add(new TableRow { text = textSdvig, height = item.isGrunt ? topMarginSize : heightRows[countHeight] });

                textIzg = String.Format("Eизг  = {0:f0}", item.Et);
                tableIzgModul.items.Add(new TableRow { text = textIzg, height = item.isGrunt ? topMarginSize : heightRows[countHeight] });

                countHeight++;
            }



            // Placed at x + 1150, where the third column of the main table begins, and 50 down,
            // under that column's header.
            Table tableModulTable = new Table
            {
                columns = new List<TableColumn> {
                    new TableColumn { rows = tableObsheModul, width = 125, align = "center" },
                    new TableColumn { rows = tableSdvigModul, width = 125, align = "center" },
                    new TableColumn { rows = tableIzgModul, width = 125, align = "center" },


                },
                x = x + 1150,
                y = y - 50,


            };
            this.drawing.drawTable(tableModulTable);

            //строка со слоями//
            TableRows tableGrUprug = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Общий модуль"+ @"\P" + "упругости" + @"\P" + "на поверхности"+ @"\P" +"слоев, МПа", height = 120, align = "center" }



                }
            };
            int number = 0;
            // Surface modulus per layer from Egr. The first row, the top surface, also shows the
            // deflection check: required and calculated coefficients and the margin in percent.
            foreach (CalculationLayer item in variant.calc.Constr.Layers)
            {

                String textUprug_ = String.Format("Eпов = {0:f0}", variant.calc.Egr[number]);
                if (number == 0) { textUprug_ = String.Format("Eпов = {0:f0}" + @"\P" + "Kтр = {1:f3}" + @"\P" + "Kрасч = {2:f3}" + @"\P" + "Запас = {3:f0}%", variant.calc.Egr[number], variant.calc.Ktab_pr, variant.calc.K_pr, variant.calc.K_pr_zap * 100); }
                tableGrUprug.items.Add(new TableRow { text = textUprug_, height = item.isGrunt ? topMarginSize : heightRows[number] });

                number += 1;
            }
            TableRows tableSigma = new TableRows
            {
                items = new List<TableRow> {
                    new TableRow { text = "Расчет монолитных"+ @"\P" + "слоев на растяжение"+ @"\P" + "при изгибе", height = 120, align = "center" }
                }
            };

            // For the n entries of Слои with a material code below 1000, this adds heightRows[0]
            // to heightRows[n - 1]. The bending-check cell therefore spans the top n rows of the
            // table.
            int countLayerAB = 0;
            int heightLayersAB = 0;
            variant.Слои.ForEach(layer =>
            {
                if (layer.selectedMateial.mat < 1000)
                {
                    heightLayersAB += heightRows[countLayerAB];
                    countLayerAB += 1;
                }


            });

            String textSigma = String.Format(@"Sigma_r = {0:f3}" + @"\P" + "Kтр = {1:f3}" + @"\P" + "Kрасч = {2:f3}" + @"\P" + "Запас = {3:f0}%"
                                                           , variant.calc.S_r, variant.calc.Ktab_is, variant.calc.K_is, variant.calc.K_is_zap * 100);
            tableSigma.items.Add(new TableRow { text = textSigma, height = heightLayersAB });
            // A blank filler takes the remaining height, so this column ends at 120 +
            // totalHeightRows like the others.
            tableSigma.items.Add(new TableRow { text = "", height = totalHeightRows - heightLayersAB });

            // Five columns totalling 1865 wide, drawn at (x, y). The third column's blank body is
            // covered by tableModulTable, already drawn.
            Table tableGrUprugTable = new Table
            {
                columns = new List<TableColumn> {
                    new TableColumn { rows = tableLeft, width = 700 },
                    new TableColumn { rows = tableStep, width = 450 },
                    new TableColumn { rows = tableName, width = 375 },
                    new TableColumn { rows = tableGrUprug, width = 170,align="center" },
                    new TableColumn { rows = tableSigma, width = 170,align="center" }

                },
                x = x,
                y = y,


            };


            this.drawing.drawTable(tableGrUprugTable);
            // The block height is taken as the calculation scheme's height plus 150. The
            // constructor then adds a further 500-unit gap.
            double result = heightVariantTable + 150;

            return result;

        }
        /// <summary>
        /// Hands off to Drawing.createDocument, which holds the output path given in the
        /// constructor. It must run after every entity has been added.
        /// </summary>
        public void saveFile()
        {
            this.drawing.createDocument();
        }
    }
}
