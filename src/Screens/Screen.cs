/*
 * Base class for the game's screens: it stores a name given at construction, and every lifecycle,
 * update and draw hook is an empty virtual method for subclasses to override.
 */
namespace HeyAliens
{
    public class Screen
    {
        protected string mName;
        public string Name
        {
            get { return mName; }
        }

        public Screen(string pName)
        {
            mName = pName;
        }
        public virtual void Init()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        public virtual void Dispose()
        {

        }

        public virtual void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }

        public virtual void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }
    }
}
