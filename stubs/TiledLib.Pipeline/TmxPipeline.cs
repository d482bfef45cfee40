/*
 * Stand-in for TiledLib's content pipeline: imports a Tiled .tmx map (CSV layer data, tilesets
 * embedded in the map with per-tile properties, object groups) and writes it for the runtime
 * stand-in TiledLib.MapReader in the game assembly. Use with the PassThroughProcessor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TiledLib.Pipeline
{
    public class LayerContent
    {
        public bool IsTileLayer;
        public string Name;
        public int Width, Height;
        public Dictionary<string, string> Properties;
        // Tile layers: the properties of the tile in each cell, [x, y], null where empty.
        public Dictionary<string, string>[,] Cells;
        // Object layers.
        public List<ObjectContent> Objects = new List<ObjectContent>();
    }

    public class ObjectContent
    {
        public string Name, Type;
        public int X, Y, Width, Height;
        public Dictionary<string, string> Properties;
    }

    public class MapContent
    {
        public Dictionary<string, string> Properties;
        public List<LayerContent> Layers = new List<LayerContent>();
    }

    [ContentImporter(".tmx", DisplayName = "TMX Importer (TiledLib stand-in)", DefaultProcessor = "PassThroughProcessor")]
    public class TmxImporter : ContentImporter<MapContent>
    {
        public override MapContent Import(string filename, ContentImporterContext context)
        {
            XElement root = XDocument.Load(filename).Root;
            MapContent map = new MapContent { Properties = ReadProperties(root) };

            // Global tile id -> that tile's properties.
            Dictionary<int, Dictionary<string, string>> tileProperties = new Dictionary<int, Dictionary<string, string>>();
            foreach (XElement tileset in root.Elements("tileset"))
            {
                int firstGid = Int(tileset, "firstgid");
                int count = Int(tileset, "tilecount");
                for (int id = 0; id < count; id++)
                    tileProperties[firstGid + id] = new Dictionary<string, string>();
                foreach (XElement tile in tileset.Elements("tile"))
                    tileProperties[firstGid + Int(tile, "id")] = ReadProperties(tile);
            }

            foreach (XElement element in root.Elements())
            {
                LayerContent layer = new LayerContent
                {
                    Name = (string)element.Attribute("name"),
                    Properties = ReadProperties(element),
                    Width = Int(root, "width"),
                    Height = Int(root, "height"),
                };

                if (element.Name == "layer")
                {
                    layer.IsTileLayer = true;
                    XElement data = element.Element("data");
                    if ((string)data.Attribute("encoding") != "csv")
                        throw new InvalidContentException("Only CSV layer data is supported: " + layer.Name);
                    int[] gids = data.Value.Split(new[] { ',', '\n', '\r', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => (int)(uint.Parse(s, CultureInfo.InvariantCulture) & 0x1FFFFFFF)).ToArray();
                    layer.Cells = new Dictionary<string, string>[layer.Width, layer.Height];
                    for (int i = 0; i < gids.Length && i < layer.Width * layer.Height; i++)
                    {
                        if (gids[i] != 0)
                            layer.Cells[i % layer.Width, i / layer.Width] = tileProperties[gids[i]];
                    }
                }
                else if (element.Name == "objectgroup")
                {
                    foreach (XElement obj in element.Elements("object"))
                    {
                        layer.Objects.Add(new ObjectContent
                        {
                            Name = (string)obj.Attribute("name") ?? "",
                            Type = (string)obj.Attribute("type") ?? (string)obj.Attribute("class") ?? "",
                            X = Int(obj, "x"),
                            Y = Int(obj, "y"),
                            Width = Int(obj, "width"),
                            Height = Int(obj, "height"),
                            Properties = ReadProperties(obj),
                        });
                    }
                }
                else
                {
                    continue;
                }
                map.Layers.Add(layer);
            }
            return map;
        }

        private static int Int(XElement element, string name)
        {
            string value = (string)element.Attribute(name);
            return value == null ? 0 : (int)Math.Round(double.Parse(value, CultureInfo.InvariantCulture));
        }

        private static Dictionary<string, string> ReadProperties(XElement element)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            XElement list = element.Element("properties");
            if (list != null)
            {
                foreach (XElement property in list.Elements("property"))
                    properties[(string)property.Attribute("name")] = (string)property.Attribute("value") ?? property.Value;
            }
            return properties;
        }
    }

    [ContentTypeWriter]
    public class MapWriter : ContentTypeWriter<MapContent>
    {
        protected override void Write(ContentWriter output, MapContent value)
        {
            WriteProperties(output, value.Properties);
            output.Write(value.Layers.Count);
            foreach (LayerContent layer in value.Layers)
            {
                output.Write((byte)(layer.IsTileLayer ? 0 : 1));
                output.Write(layer.Name);
                output.Write(layer.Width);
                output.Write(layer.Height);
                WriteProperties(output, layer.Properties);

                if (layer.IsTileLayer)
                {
                    for (int y = 0; y < layer.Height; y++)
                    {
                        for (int x = 0; x < layer.Width; x++)
                        {
                            output.Write(layer.Cells[x, y] != null);
                            if (layer.Cells[x, y] != null)
                                WriteProperties(output, layer.Cells[x, y]);
                        }
                    }
                }
                else
                {
                    output.Write(layer.Objects.Count);
                    foreach (ObjectContent obj in layer.Objects)
                    {
                        output.Write(obj.Name);
                        output.Write(obj.Type);
                        output.Write(obj.X);
                        output.Write(obj.Y);
                        output.Write(obj.Width);
                        output.Write(obj.Height);
                        WriteProperties(output, obj.Properties);
                    }
                }
            }
        }

        private static void WriteProperties(ContentWriter output, Dictionary<string, string> properties)
        {
            output.Write(properties.Count);
            foreach (KeyValuePair<string, string> property in properties)
            {
                output.Write(property.Key);
                output.Write(property.Value);
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "TiledLib.MapReader, WP7Harj02";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "TiledLib.Map, WP7Harj02";
        }
    }
}
