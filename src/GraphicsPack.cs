/*
 * Loads a themed set of six game textures from a content subfolder named by the constructor
 * argument and exposes them as read-only properties.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HeyAliens
{
    public class GraphicsPack
    {
        public Texture2D Aliens { get; protected set; }
        public Texture2D Player { get; protected set; }
        public Texture2D Bullets { get; protected set; }
        public Texture2D Supership { get; protected set; }
        public Texture2D Background { get; protected set; }
        public Texture2D Explosion { get; protected set; }
        public string Name { get; protected set; }
        /// <summary>
        /// Creates a new Graphics pack
        /// </summary>
        /// <param name="name">Directory to load graphics from</param>
        public GraphicsPack(string name)
        {
            Name = name;
            // Each asset path is Graphics\<name>\<texture>, so a pack named Space loads
            // Graphics\Space\Aliens and so on. A missing asset makes Content.Load throw, and the
            // constructor fails.
            Aliens = B360.Game.Content.Load<Texture2D>("Graphics\\" + name + "\\Aliens");
            Player = B360.Game.Content.Load<Texture2D>("Graphics\\" + name + "\\Player");
            Bullets = B360.Game.Content.Load<Texture2D>("Graphics\\" + name + "\\Bullets");
            Supership = B360.Game.Content.Load<Texture2D>("Graphics\\" + name + "\\Supership");
            Background = B360.Game.Content.Load<Texture2D>("Graphics\\" + name + "\\Background");
            Explosion = B360.Game.Content.Load<Texture2D>("Graphics\\" + name + "\\Explosion");
        }
    }
}
