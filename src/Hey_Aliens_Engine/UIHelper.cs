/*
 * Holds the shared string keys: the names that screens register under and are looked up by, and
 * the content asset names for the default font and textures. The static constructor builds one
 * holder of each kind. B360.LoadContent loads the font and default gamer picture by these names,
 * and B360.Update compares the active screen's name against ScreenNames.
 */
namespace HeyAliens
{
    public static class UIHelper
    {
        /// <summary>
        /// Common game fonts.
        /// </summary>
        public static FontOptions FontOptions { get; private set; }
        /// <summary>
        /// Common game textures.
        /// </summary>
        public static TextureOptions TextureOptions { get; private set; }
        /// <summary>
        /// Our game screens.
        /// </summary>
        public static ScreenNames ScreenNames { get; private set; }

        /// <summary>
        /// Runs once, before any UIHelper member is first used. The private setters keep these
        /// three instances from being replaced, but their string properties stay writable.
        /// </summary>
        static UIHelper()
        {
            FontOptions = new FontOptions();
            TextureOptions = new TextureOptions();
            ScreenNames = new ScreenNames();
        }
    }

    /// <summary>
    /// Each value must equal the name a Screen passes to its base constructor, because
    /// B360.GetScreenIDByName compares names with ==. If a value changes after the screens are
    /// built, that lookup returns -1, and SetActiveScreen then indexes mScreens with -1.
    /// </summary>
    public class ScreenNames
    {
        public string Splash { get; set; }
        public string Start { get; set; }
        public string ChangedSignIn { get; set; }
        public string MainMenu { get; set; }
        public string Game { get; set; }
        public string Credits { get; set; }
        public string Options { get; set; }
        public string Highscores { get; set; }

        public ScreenNames()
        {
            Splash = "splash";
            Start = "start";
            ChangedSignIn = "signinchange";
            MainMenu = "mainmenu";
            Game = "game";
            Credits = "credits";
            Options = "options";
            Highscores = "scores";
        }
    }

    public class FontOptions
    {
        /// <summary>
        /// The standard font.
        /// </summary>
        public string Standard { get; set; }

        /// <summary>
        /// Asset names are relative to the content manager's "Content" root directory.
        /// </summary>
        public FontOptions()
        {
            Standard = "DefaultFont";
        }
    }

    public class TextureOptions
    {
        public string PressStart { get; set; }
        public string DefaultGamerPic { get; set; }

        public TextureOptions()
        {
            PressStart = "PressStart";
            DefaultGamerPic = "DefaultGP";
        }
    }
}
