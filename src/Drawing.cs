/*
 * Builds a DXF drawing with netDxf. A Drawing wraps one DxfDocument that its draw methods add line
 * and text entities to, and createDocument then writes that document to fileName. drawTable lays
 * out a Table column by column from its top-left corner (x, y), moving right by each column width
 * and down by each row height, so the table grows toward negative y. The row, column and table
 * classes only hold layout data, and TableColumn.height sums its row heights. Draw calls must come
 * before createDocument, since only entities added by then are saved.
 */
using System.Collections.Generic;
using netDxf.Header;
using netDxf.Collections;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;
using netDxf.Objects;
using netDxf;

namespace RoadApp.Drawing
{
    /// <summary>
    /// Holds one parameter as text, with every field defaulting to an empty string rather than
    /// null.
    /// </summary>
    class DrawingParameter
    {
        public string fullname { get; set; } = "";
        public string shortname { get; set; } = "";
        public string value { get; set; } = "";
        public string symbol { get; set; } = "";
        public string measure { get; set; } = "";
    }
    class Drawing
    {
        public DxfDocument document;
        public string fileName { get; set; }
        public double scale { get; set; } = 1;
        public string name { get; set; } = "Схема варианта дорожной одежды";

        public Drawing(string nm, string fn)
        {
            name = nm;
            fileName = fn;
            // The document is created here so that draw methods can add entities straight after
            // construction.
            document = new DxfDocument();
        }

        //сохранить документ в файл
        public void createDocument()
        {
           // The version is set just before saving, so the file is written as AutoCAD 2004 DXF.
           document.DrawingVariables.AcadVer = DxfVersion.AutoCad2004;
            document.Save(fileName);
        }
        //нарисовать таблицу частных характеристик
        public void drawTableSourceParameters(List<DrawingParameter> headerVariables, List<DrawingParameter> bodyVariables)
        {
            string layer = "TableSourceParameters";
            // The grid is fixed at 5 columns of 25 and 6 rows of 25, giving 125 by 150 units from
            // the origin, growing upward.
            int collCount = 5;
            int collWidth = 25;
            int rowCount = 6;
            int rowHeight = 25;
            int width = collCount * collWidth;
            // Closing 6 rows takes 7 horizontal lines, at y = 0, 25, …, 150.
            for (int i = 0; i < rowCount + 1; i++)
            {
                Line l = new Line(new Vector3(0, i * rowHeight, 0), new Vector3(width, i * rowHeight, 0));
                l.Layer = new Layer(layer);
                document.AddEntity(l);
                TextStyle ts = new TextStyle("Text", "Arial.ttf");
                Text t = new Text("Табоица сравнения вариантов", new Vector3(0, i * rowHeight, 0), 10, ts);
                t.Layer = new Layer(layer);
                document.AddEntity(t);
            }
            int height = rowCount * rowHeight;
            // The 6 vertical lines at x = 0, 25, …, 125 span the full height of 150.
            for (int i = 0; i < collCount + 1; i++)
            {
                Line l2 = new Line(new Vector3(i * collWidth, 0, 0), new Vector3(i * collWidth, height, 0));
                l2.Layer = new Layer(layer);
                document.AddEntity(l2);
            }
            
        }
        //нарисовать таблицу
        public void drawTable(Table table)
        {
            string layer = "TableMainParameters";
            int shiftColl = 0;
            int shiftRowAbs = 0;
            // shiftRowAbs is the right edge of the current column and shiftColl its left edge,
            // which moves only after the column's rows are drawn; for example, widths 40 and 60
            // give edges 0–40 and then 40–100.
            for (int c = 1; c <= table.columns.Count; c++)
            {
                var coll = table.columns[c - 1];
                shiftRowAbs += coll.width;
                //вертикальная граница
                Line l2vert = new Line(new Vector3(table.x + shiftRowAbs, table.y, 0), new Vector3(
                    table.x + shiftRowAbs, table.y - coll.height(), 0));
                l2vert.Layer = new Layer(layer);
                document.AddEntity(l2vert);
                double shiftRow = table.y;
                double shiftRowBy = 0;
                // shiftRowBy is the running height, so each horizontal line is the bottom of its
                // row; for example, heights 20 and 30 give lines at y-20 and y-50.
                for (int r = 0; r < coll.rows.items.Count;r++)
                {
                    var row = coll.rows.items[r];
                    shiftRow += row.height;
                    shiftRowBy += row.height;
                    //горизонтальная линия
                    Line l1hor = new Line(new Vector3(table.x + shiftColl,table.y-shiftRowBy,0),new Vector3(table.x + shiftColl +coll.width,table.y - shiftRowBy, 0));
                    l1hor.Layer = new Layer(layer);
                    document.AddEntity(l1hor);
                    //текст
                    double textShift = 10;
                    var align = netDxf.Entities.MTextAttachmentPoint.MiddleLeft;
                    // A centred column anchors text at its midpoint with integer division (width
                    // 45 gives 22); any other value places it 10 units in from the left edge.
                    if (coll.align == "center")
                    {
                        textShift = coll.width / 2;
                        align = netDxf.Entities.MTextAttachmentPoint.MiddleCenter;
                    }
                    else
                    {
                        textShift = 10;
                        align = netDxf.Entities.MTextAttachmentPoint.MiddleLeft;
                    }
                    // Only a row value of "center" overrides the column, so a left row in a
                    // centred column stays centred.
                    if (row.align == "center")
                    {
                        textShift = coll.width / 2;
                        align = netDxf.Entities.MTextAttachmentPoint.MiddleCenter;
                    }
                    // The anchor sits halfway up the row, and the text wraps at the column width
                    // less 10.
                    MText t = new MText(new Vector3(table.x + shiftColl + textShift, table.y - shiftRowBy + row.height / 2, 0), table.fontSize, coll.width - 10);
                    t.AttachmentPoint = align;
                    t.Layer = new Layer(layer);
                    t.Write(row.text);
                    document.AddEntity(t);
                }
                shiftColl += coll.width;
                // On each pass the top border reaches the current right edge, so after the last
                // column it spans the full width.
                Line l2 = new Line(new Vector3(table.x, table.y, 0), new Vector3(table.x + shiftColl, table.y, 0));
                l2.Layer = new Layer(layer);
                document.AddEntity(l2);
            }
            //начальная вертикальная линия
            Line l2Start = new Line(new Vector3(table.x, table.y, 0), new Vector3(
                    table.x, table.y-table.columns[0].height(), 0));
            // The left border takes its length from the first column, so an empty columns list
            // throws here.
            l2Start.Layer = new Layer(layer);
            document.AddEntity(l2Start);
        }
        //нарисовать схему конструкции
        public void drawConstructionScheme(Table table)
        {

        }
    }
        public class TableRow
        {
            public string text { get; set; }
            public int height { get; set; }
            /// <summary>
            /// drawTable checks only for the exact value "center"; anything else is treated as
            /// left.
            /// </summary>
            public string align { get; set; } = "left";
        }
        public class TableRows
        {
            public List<TableRow> items { get; set; }
        }
        public class TableColumn
        {
            public TableRows rows { get; set; }
            public int width { get; set; }
            /// <summary>
            /// rows.items must be non-null; an empty list gives a height of 0.
            /// </summary>
            public int height() {
                int h = 0;
                foreach (TableRow r in rows.items) h += r.height;
                return h;
            }
            public string align { get; set; } = "left";
        }
        public class Table
        {
            /// <summary>
            /// x and y are the table's top-left corner, and fontSize is the text height passed to
            /// each MText.
            /// </summary>
            public double x { get; set; } = 0;
            public double y { get; set; } = 0;
            public double fontSize { get; set; } = 10;
            public double letterWidth { get; set; } = 10;
            public List<TableColumn> columns { get; set; }
        }

}
