/*
 * Loads one named set of game sound effects through B360.Game.Content, so every effect is ready
 * once the pack exists. Each asset path is built as Sounds\<name>\<asset>, which lets several
 * packs reuse the same asset names in separate folders. Properties are set only here or by
 * subclasses.
 */
using Microsoft.Xna.Framework.Audio;

namespace HeyAliens {
  public class SoundPack {

    #region Properties
    public SoundEffect MenuUp { get; protected set; }
    public SoundEffect MenuDown { get; protected set; }
    public SoundEffect MenuOK { get; protected set; }
    public SoundEffect MenuCancel { get; protected set; }
    public SoundEffect[] Pew { get; protected set; }
    public SoundEffect[] Splode { get; protected set; }
    public SoundEffect Dead { get; protected set; }
    public SoundEffect Title { get; protected set; }
    public string Name { get; protected set; }

    #endregion

    /// <summary>
    /// Reads B360.Game.Content, so a pack can only be built after the game object and its content
    /// manager exist.
    /// </summary>
    public SoundPack ( string name ) {
      Name = name;

      MenuUp = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\MenuUp" );
      MenuDown = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\MenuDown" );
      MenuOK = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\MenuOK" );
      MenuCancel = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\MenuCancel" );
      Dead = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Dead" );
      // Title ignores name, so every pack holds the same shared title sound.
      Title = B360.Game.Content.Load <SoundEffect>(@"Sounds\Title");

      // Pew and Splode each hold four variants: indices 0 to 3 map to assets ending 1 to 4, so any
      // random pick must stay below 4.
      Pew = new SoundEffect[ 4 ];
      Pew[ 0 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Pew1" );
      Pew[ 1 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Pew2" );
      Pew[ 2 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Pew3" );
      Pew[ 3 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Pew4" );

      Splode = new SoundEffect[ 4 ];
      Splode[ 0 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Splode1" );
      Splode[ 1 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Splode2" );
      Splode[ 2 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Splode3" );
      Splode[ 3 ] = B360.Game.Content.Load<SoundEffect> ( @"Sounds\" + name + @"\Splode4" );
    }
  }
}
