/*
 * Compares model infos through CharacterModelInfo.Equals and hashes with their own GetHashCode; a
 * null obj throws there.
 */
using System.Collections.Generic;

public class CharacterModelInfoComparer : IEqualityComparer<CharacterModelInfo>
{
    public new bool Equals(CharacterModelInfo x, CharacterModelInfo y)
    {
        return CharacterModelInfo.Equals(x, y);
    }

    public int GetHashCode(CharacterModelInfo obj)
    {
        return obj.GetHashCode();
    }
}
