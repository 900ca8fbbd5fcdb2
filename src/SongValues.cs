/*
 * Allocates room for seven songs and six effects on construction, then runs the numbered setup
 * steps and the effects step, in order.
 */
using UnityEngine;
public partial class SongValues
{
    public SongValues.Song[] Songs;
    public SongValues.Effect[] Effects;
    public SongValues()
    {
        Songs = new Song[7];
        Effects = new Effect[6];
        Setup0();
        Setup1();
        Setup2();
        Setup3();
        Setup4();
        Setup5();
        Setup6();

        AddEffects();


    }
}
