using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HeyAliens
{
    /// <summary>
    /// Draw overloads that default the tint to Color.White, which leaves texture colours unchanged,
    /// plus helpers for outlined text and rectangles.
    /// </summary>
    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// Shared 1x1 white texture for DrawRectangle. It is created on first use with the device
        /// of the first batch passed in, and is never replaced afterwards.
        /// </summary>
        static Texture2D mTexture;

        /// <summary>
        /// Draws a texture at a vector, with no color-changing
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pTexture">The texture to draw</param>
        /// <param name="pPosition">The position to draw the texture to</param>
        public static void Draw(this SpriteBatch pSpritebatch, Texture2D pTexture, Vector2 pPosition)
        {
            pSpritebatch.Draw(pTexture, pPosition, Color.White);
        }

        /// <summary>
        /// Draws a texture in a retangle, with no color-changing
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pTexture">The texture to draw</param>
        /// <param name="pDestinationRectangle">The Rectangle to place the texture in</param>
        public static void Draw(this SpriteBatch pSpritebatch, Texture2D pTexture, Rectangle pDestinationRectangle)
        {
            pSpritebatch.Draw(pTexture, pDestinationRectangle, Color.White);
        }

        /// <summary>
        /// Only draws a section of the texture at a vector, with no color-changing
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pTexture">The texture to draw</param>
        /// <param name="pPosition">The position to draw the texture to</param>
        /// <param name="pSourceRectangle">The source Rectangle to draw</param>
        public static void Draw(this SpriteBatch pSpritebatch, Texture2D pTexture, Vector2 pPosition, Rectangle pSourceRectangle)
        {
            pSpritebatch.Draw(pTexture, pPosition, pSourceRectangle, Color.White);
        }

        /// <summary>
        /// Only draws a section of the texture in a retangle, with no color-changing
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pTexture">The texture to draw</param>
        /// <param name="pDestinationRectangle">The Rectangle to place the texture in</param>
        /// <param name="pSourceRectangle">The source Rectangle to draw</param>
        public static void Draw(this SpriteBatch pSpritebatch, Texture2D pTexture, Rectangle pDestinationRectangle, Rectangle pSourceRectangle)
        {
            pSpritebatch.Draw(pTexture, pDestinationRectangle, pSourceRectangle, Color.White);
        }

        /// <summary>
        /// Only draws a section of the texture at a vector with origin, with no color-changing
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pTexture">The texture to draw</param>
        /// <param name="pPosition">The position to draw the texture to</param>
        /// <param name="pSourceRectangle">The source Rectangle to draw</param>
        /// <param name="pOrigin">The rotation origin</param>
        public static void Draw(this SpriteBatch pSpritebatch, Texture2D pTexture, Vector2 pPosition, Rectangle pSourceRectangle, Vector2 pOrigin)
        {
            // With rotation 0 and scale 1, the origin only shifts the sprite: the pOrigin point of
            // the source rectangle lands on pPosition.
            pSpritebatch.Draw(pTexture, pPosition, pSourceRectangle, Color.White, 0.0f, pOrigin, 1.0f, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Only draws a section of the texture at a vector with color-changing and origin
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pTexture">The texture to draw</param>
        /// <param name="pPosition">The position to draw the texture to</param>
        /// <param name="pSourceRectangle">The source Rectangle to draw</param>
        /// <param name="pColor">The color to tint the texture to</param>
        /// <param name="pOrigin">The rotation origin</param>
        public static void Draw(this SpriteBatch pSpritebatch, Texture2D pTexture, Vector2 pPosition, Rectangle pSourceRectangle, Color pColor, Vector2 pOrigin)
        {
            pSpritebatch.Draw(pTexture, pPosition, pSourceRectangle, pColor, 0.0f, pOrigin, 1.0f, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Draws text that outlines itself
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pFont">The font to draw</param>
        /// <param name="pText">The text to draw</param>
        /// <param name="pDestination">The destination position</param>
        /// <param name="pTextColor">The color of the text</param>
        /// <param name="pBorderColor">The color of the border</param>
        /// <param name="pBorderWidth">The width of the border in pixels- should be at least 1</param>
        public static void DrawBorderedText(this SpriteBatch pSpritebatch, SpriteFont pFont, string pText, Vector2 pDestination, Color pTextColor, Color pBorderColor, int pBorderWidth)
        {
            // Draws the text in the border colour at every offset in a square of side 2 ×
            // pBorderWidth + 1, including offset (0,0). Width 1 gives 9 copies and width 2 gives
            // 25, so cost grows with the square of the width. With width 0 the only border copy
            // sits under the text, and a negative width draws no border.
            for (int x = -pBorderWidth; x <= pBorderWidth; x++) //All around the text
            {
                for (int y = -pBorderWidth; y <= pBorderWidth; y++)
                {
                    pSpritebatch.DrawString(pFont, pText, pDestination + new Vector2(x, y), pBorderColor);
                }
            }
            // Drawn last so it lies on top of every border copy.
            pSpritebatch.DrawString(pFont, pText, pDestination, pTextColor); //And draw the real text
        }

        /// <summary>
        /// Draws text that outlines itself, but taking rotation and other parameters 
        /// </summary>
        /// <param name="pSpritebatch">The batch to draw to</param>
        /// <param name="pFont">The font to draw</param>
        /// <param name="pText">The text to draw</param>
        /// <param name="pDestination">The destination position</param>
        /// <param name="pTextColor">The color of the text</param>
        /// <param name="pRotation">The text rotation</param>
        /// <param name="pOrigin">The rotation origin</param>
        /// <param name="pScale">The text scale</param>
        /// <param name="pSpriteEffects">The effects to apply to the text. E.g SpriteEffects.FlipHorizontally</param>
        /// <param name="pDepth">The draw depth</param>
        /// <param name="pBorderColor">The color of the border</param>
        /// <param name="pBorderWidth">The width of the border in pixels- should be at least 1</param>
        public static void DrawBorderedText(this SpriteBatch pSpritebatch, SpriteFont pFont, string pText, Vector2 pDestination, Color pTextColor, float pRotation, Vector2 pOrigin, float pScale, SpriteEffects pSpriteEffects, float pDepth, Color pBorderColor, int pBorderWidth)
        {
            for (int x = -pBorderWidth; x <= pBorderWidth; x++)
            {
                for (int y = -pBorderWidth; y <= pBorderWidth; y++)
                {
                    // The offsets are added to the position, so the outline stays pBorderWidth
                    // pixels wide whatever pScale is.
                    pSpritebatch.DrawString(pFont, pText, pDestination + new Vector2(x, y), pBorderColor, pRotation, pOrigin, pScale, pSpriteEffects, pDepth);
                }
            }
            pSpritebatch.DrawString(pFont, pText, pDestination, pTextColor, pRotation, pOrigin, pScale, pSpriteEffects, pDepth);
        }

        /// <summary>
        /// Draws a filled rectangle onto the SpriteBatch.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch.</param>
        /// <param name="rectangle">The Rectangle.</param>
        /// <param name="fillColor">The fill color.</param>
        public static void DrawRectangle(this SpriteBatch spriteBatch, Rectangle rectangle, Color fillColor)
        {
            // A border width of 0 with a transparent border draws only the fill, covering the
            // whole rectangle.
            DrawRectangle(spriteBatch, rectangle, 0, fillColor, Color.Transparent);
        }

        /// <summary>
        /// Draws a rectangle with a border onto the SpriteBatch.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch.</param>
        /// <param name="position">The position.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="borderWidth">The border width.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="borderColor">The border color.</param>
        public static void DrawRectangle(this SpriteBatch spriteBatch, Vector2 position, int width, int height, int borderWidth, Color fillColor, Color borderColor)
        {
            DrawRectangle(spriteBatch, new Rectangle((int)position.X, (int)position.Y, width, height), borderWidth, fillColor, borderColor);
        }

        /// <summary>
        /// Draws a rectangle with a border onto the SpriteBatch.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch.</param>
        /// <param name="rectangle">The Rectangle.</param>
        /// <param name="borderWidth">The border width.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="borderColor">The border color.</param>
        public static void DrawRectangle(this SpriteBatch spriteBatch, Rectangle rectangle, int borderWidth, Color fillColor, Color borderColor)
        {
            if (mTexture == null)
            {
                // A single white pixel lets the tint colour alone decide the drawn colour.
                mTexture = new Texture2D(spriteBatch.GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
                mTexture.SetData<Color>(new Color[] { Color.White});
            }
            // A fully transparent colour is skipped instead of drawn.
            if (fillColor.A > 0)
            {
                Rectangle fill = rectangle;
                // Shrinks the fill by borderWidth on every side so it doesn't overlap the border.
                // A 100×50 rectangle with border 2 gives a 96×46 fill offset by 2,2.
                fill.Inflate(-borderWidth, -borderWidth);
                spriteBatch.Draw(mTexture, fill, null, fillColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
            }
            if (borderWidth > 0 && borderColor.A > 0)
            {
                // The top and bottom strips span the full width. The side strips start below the
                // top strip and are 2 × borderWidth shorter, so no corner is drawn twice; an
                // overlap would double the colour at translucent corners.
                spriteBatch.Draw(mTexture, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, borderWidth), null, borderColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(mTexture, new Rectangle(rectangle.X, rectangle.Y + rectangle.Height - borderWidth, rectangle.Width, borderWidth), null, borderColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(mTexture, new Rectangle(rectangle.X, rectangle.Y + borderWidth, borderWidth, rectangle.Height - borderWidth * 2), null, borderColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(mTexture, new Rectangle(rectangle.X + rectangle.Width - borderWidth, rectangle.Y + borderWidth, borderWidth, rectangle.Height - borderWidth * 2), null, borderColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
            }
        }
    }
}
