/*
 * Stand-in for the TiledLib map library (not served by any package registry): only the members
 * the game calls. A Map holds its properties and layers; a TileLayer holds one Tile per cell
 * (null where the cell is empty) and a MapObjectLayer the objects placed on the map. Maps are
 * Tiled .tmx files built by stubs/TiledLib.Pipeline and read back by MapReader.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using WP7Harj02;

namespace TiledLib
{
    public class Property
    {
        public string RawValue { get; set; }
    }

    public class PropertyCollection : Dictionary<string, Property>
    {
    }

    public class Map
    {
        public PropertyCollection Properties { get; } = new PropertyCollection();
        public List<Layer> Layers { get; } = new List<Layer>();

        public Layer GetLayer(string name)
        {
            return Layers.Find(layer => layer.Name == name);
        }
    }

    public abstract class Layer
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public PropertyCollection Properties { get; } = new PropertyCollection();
    }

    public class TileLayer : Layer
    {
        public Tile[,] Tiles { get; set; }
    }

    public class MapObject
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public Rectangle Bounds { get; set; }
        public PropertyCollection Properties { get; } = new PropertyCollection();
    }

    public class MapObjectLayer : Layer
    {
        public List<MapObject> Objects { get; } = new List<MapObject>();
    }
}
