// Part of the stand-in for netDxf: writes a document as a text DXF file.
// The file is marked AC1021 (AutoCAD 2007), the first DXF release whose text is UTF-8, so that a
// reader gets Cyrillic text back whatever DrawingVariables.AcadVer asks for; the sections are
// those of a 2004 drawing: HEADER, TABLES (LTYPE, LAYER, STYLE, BLOCK_RECORD), BLOCKS, ENTITIES
// and OBJECTS (the root dictionary).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
    /// <summary>
    /// Builds the file in pieces. The entities come first, so that EntityHead and UseStyle gather
    /// every layer and style they use before the tables listing them are written. The header comes
    /// last, since $HANDSEED must exceed every handle issued. NewHandle counts up from 1 in hex, so
    /// after ten handles the seed is B. The pieces are then joined in file order.
    /// </summary>
    internal class DxfWriter
    {
        private StringBuilder output;
        private int handleSeed;
        private string ownerHandle;
        private readonly Dictionary<string, Layer> layers = new Dictionary<string, Layer>();
        private readonly Dictionary<string, TextStyle> styles = new Dictionary<string, TextStyle>();

        public string Write(DxfDocument document)
        {
            Block paperSpace = new Block(Block.DefaultPaperSpaceName);
            string ltypeTable = NewHandle(), layerTable = NewHandle(), styleTable = NewHandle(), blockTable = NewHandle();
            string modelRecord = NewHandle(), paperRecord = NewHandle();
            string rootHandle = NewHandle(), groupHandle = NewHandle();
            DictionaryObject root = new DictionaryObject();
            root.Entries.Add("ACAD_GROUP", groupHandle);
            layers["0"] = Layer.Default;
            UseStyle(TextStyle.Default);

            StringBuilder entities = output = new StringBuilder();
            ownerHandle = modelRecord;
            foreach (EntityObject entity in document.ModelSpace.Entities) entity.Write(this);

            StringBuilder tables = output = new StringBuilder();
            Value(0, "SECTION");
            Value(2, "TABLES");
            TableHead("LTYPE", ltypeTable, 3);
            foreach (string name in new[] { "ByBlock", "ByLayer", "Continuous" })
            {
                RecordHead("LTYPE", ltypeTable, "AcDbLinetypeTableRecord", name);
                Value(3, name == "Continuous" ? "Solid line" : "");
                Value(72, 65);
                Value(73, 0);
                Value(40, 0.0);
            }
            Value(0, "ENDTAB");
            TableHead("LAYER", layerTable, layers.Count);
            foreach (Layer layer in layers.Values)
            {
                RecordHead("LAYER", layerTable, "AcDbLayerTableRecord", layer.Name);
                // Every layer record gets colour 7 and linetype Continuous, while netDxf writes
                // each layer's own colour and linetype.
                Value(62, 7);
                Value(6, "Continuous");
            }
            Value(0, "ENDTAB");
            TableHead("STYLE", styleTable, styles.Count);
            foreach (TextStyle style in styles.Values)
            {
                RecordHead("STYLE", styleTable, "AcDbTextStyleTableRecord", style.Name);
                // Height, width factor and oblique angle are fixed here, while netDxf writes the
                // style's own values.
                Value(40, 0.0);
                Value(41, 1.0);
                Value(50, 0.0);
                Value(71, 0);
                Value(42, 2.5);
                Value(3, style.FontFile);
                Value(4, "");
            }
            Value(0, "ENDTAB");
            TableHead("BLOCK_RECORD", blockTable, 2);
            RecordHead("BLOCK_RECORD", blockTable, "AcDbBlockTableRecord", document.ModelSpace.Name, modelRecord);
            RecordHead("BLOCK_RECORD", blockTable, "AcDbBlockTableRecord", paperSpace.Name, paperRecord);
            Value(0, "ENDTAB");
            Value(0, "ENDSEC");

            StringBuilder blocks = output = new StringBuilder();
            Value(0, "SECTION");
            Value(2, "BLOCKS");
            BlockFrame(document.ModelSpace.Name, modelRecord);
            BlockFrame(paperSpace.Name, paperRecord);
            Value(0, "ENDSEC");

            StringBuilder objects = output = new StringBuilder();
            Value(0, "SECTION");
            Value(2, "OBJECTS");
            Dictionary(rootHandle, "0", root);
            Dictionary(groupHandle, rootHandle, new DictionaryObject());
            Value(0, "ENDSEC");
            Value(0, "EOF");

            output = new StringBuilder();
            Value(0, "SECTION");
            Value(2, "HEADER");
            Value(9, "$ACADVER");
            Value(1, "AC1021");
            Value(9, "$DWGCODEPAGE");
            Value(3, "ANSI_1251");
            Value(9, "$HANDSEED");
            Value(5, (handleSeed + 1).ToString("X"));
            Value(0, "ENDSEC");
            output.Append(tables).Append(blocks);
            Value(0, "SECTION");
            Value(2, "ENTITIES");
            output.Append(entities);
            Value(0, "ENDSEC");
            output.Append(objects);
            return output.ToString();
        }

        public void Value(int code, string value)
        {
            output.Append(code).Append('\n').Append(value ?? "").Append('\n');
        }

        public void Value(int code, int value)
        {
            Value(code, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Value(int code, double value)
        {
            Value(code, value.ToString("0.0###########", CultureInfo.InvariantCulture));
        }

        public void Point(int code, Vector3 point)
        {
            Value(code, point.X);
            Value(code + 10, point.Y);
            Value(code + 20, point.Z);
        }

        /// <summary>The common start of an entity: its kind, handle, owner, layer and colour.</summary>
        public void EntityHead(string kind, EntityObject entity, string subclass)
        {
            Layer layer = entity.Layer ?? Layer.Default;
            if (!layers.ContainsKey(layer.Name)) layers.Add(layer.Name, layer);
            Value(0, kind);
            Value(5, NewHandle());
            Value(330, ownerHandle);
            Value(100, "AcDbEntity");
            Value(8, layer.Name);
            AciColor color = entity.Color ?? AciColor.ByLayer;
            if (color.Index != 256) Value(62, color.Index);
            if (color.UseTrueColor) Value(420, color.ToTrueColor());
            if (entity.LinetypeScale != 1) Value(48, entity.LinetypeScale);
            Value(100, subclass);
        }

        /// <summary>Records the style for the STYLE table and gives its name.</summary>
        public string UseStyle(TextStyle style)
        {
            style = style ?? TextStyle.Default;
            if (!styles.ContainsKey(style.Name)) styles.Add(style.Name, style);
            return style.Name;
        }

        /// <summary>Text as one line of a DXF file: line breaks become the given separator.</summary>
        public static string OneLine(string text, string lineBreak)
        {
            return (text ?? "").Replace("\r\n", lineBreak).Replace("\n", lineBreak).Replace("\r", lineBreak);
        }

        private string NewHandle()
        {
            handleSeed++;
            return handleSeed.ToString("X");
        }

        private void TableHead(string name, string handle, int count)
        {
            Value(0, "TABLE");
            Value(2, name);
            Value(5, handle);
            Value(330, "0");
            Value(100, "AcDbSymbolTable");
            Value(70, count);
        }

        private void RecordHead(string kind, string table, string subclass, string name, string handle = null)
        {
            Value(0, kind);
            Value(5, handle ?? NewHandle());
            Value(330, table);
            Value(100, "AcDbSymbolTableRecord");
            Value(100, subclass);
            Value(2, name);
            if (kind != "BLOCK_RECORD") Value(70, 0);
        }

        private void BlockFrame(string name, string record)
        {
            Value(0, "BLOCK");
            Value(5, NewHandle());
            Value(330, record);
            Value(100, "AcDbEntity");
            Value(8, "0");
            Value(100, "AcDbBlockBegin");
            Value(2, name);
            Value(70, 0);
            Point(10, new Vector3(0, 0, 0));
            Value(3, name);
            Value(1, "");
            Value(0, "ENDBLK");
            Value(5, NewHandle());
            Value(330, record);
            Value(100, "AcDbEntity");
            Value(8, "0");
            Value(100, "AcDbBlockEnd");
        }

        private void Dictionary(string handle, string owner, DictionaryObject dictionary)
        {
            Value(0, "DICTIONARY");
            Value(5, handle);
            Value(330, owner);
            Value(100, "AcDbDictionary");
            Value(281, 1);
            foreach (KeyValuePair<string, string> entry in dictionary.Entries)
            {
                Value(3, entry.Key);
                Value(350, entry.Value);
            }
        }
    }
}
