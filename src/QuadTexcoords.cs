/*
 * Packs the four corner texture coordinates of a quad, each 0 or 1 per axis, into one byte with
 * two bits per corner. Getters unpack a corner by shifting and masking, setters clear that
 * corner's bits and then OR in new ones, and flips, rotation, equality and conversions all work on
 * the same byte.
 */
using UnityEngine;

public struct QuadTexcoords
{
    //Im really sorry about the blob of constants here.
    //Really should have put these in an array or something.
    //Doing it this way makes the code much easier to read though,
    //and its not like I'm caching these or anything.
    private const int TOP_LEFT_BYTE_OFFSET = 6;
    private const int TOP_RIGHT_BYTE_OFFSET = 4;
    private const int BOTTOM_LEFT_BYTE_OFFSET = 2;
    private const int BOTTOM_RIGHT_BYTE_OFFSET = 0;

    private const int TWO_BIT_MASK = 0x3;
    private const int FIRST_BIT_MASK = 0x1;
    private const int SECOND_BIT_MASK = 0x2;

    //Encoded pairs are texcoords where x and y are either 0 or 1
    //We can represent these efficiently using 2 bits of memory for each coordinate (we encode 4 pairs of coordinates in this byte)

    //7:6 -> top left
    //5:4 -> top right
    //3:2 -> bottom left
    //1:0 -> bottom right

    private byte encoded;
    /// <summary>
    /// Packs to 39 (binary 00100111): top left (0,0) gives 00, top right (1,0) gives 10, bottom
    /// left (0,1) gives 01, bottom right (1,1) gives 11.
    /// </summary>
    public static QuadTexcoords Default
    {
        get
        {
            return new QuadTexcoords(new Vector2(0,0), new Vector2(1,0), new Vector2(0,1), new Vector2(1,1));
        }
    }
    public Vector2 TopLeft
    {
        get
        {
            return TwoBitPairToVector(encoded, TOP_LEFT_BYTE_OFFSET);
        }
        set
        {
            WriteVectorToBits(value, TOP_LEFT_BYTE_OFFSET);
        }
    }

    public Vector2 TopRight
    {
        get
        {
            return TwoBitPairToVector(encoded, TOP_RIGHT_BYTE_OFFSET);
        }
        set
        {
            WriteVectorToBits(value, TOP_RIGHT_BYTE_OFFSET);
        }
    }

    public Vector2 BottomLeft
    {
        get
        {
            return TwoBitPairToVector(encoded, BOTTOM_LEFT_BYTE_OFFSET);
        }
        set
        {
            WriteVectorToBits(value, BOTTOM_LEFT_BYTE_OFFSET);
        }
    }

    public Vector2 BottomRight
    {
        get
        {
            return TwoBitPairToVector(encoded, BOTTOM_RIGHT_BYTE_OFFSET);
        }
        set
        {
            WriteVectorToBits(value, BOTTOM_RIGHT_BYTE_OFFSET);
        }
    }

    /// <summary>
    /// The high bit of the pair becomes x and the low bit y, so a pair of 2 (binary 10) yields
    /// (1,0).
    /// </summary>
    private static Vector2 TwoBitPairToVector(int pair,int offset)
    {
        pair >>= offset;
        pair &= TWO_BIT_MASK;
        return new Vector2((pair & SECOND_BIT_MASK) >> 1, pair & FIRST_BIT_MASK);
    }

    public void WriteVectorToBits(Vector2 vec, int offset)
    {
        // Clearing first is needed because OR alone can only set bits, never turn an old 1 into 0.
        ZeroBits(offset);
        encoded |= (byte) VectorToTwoBitPair(vec, offset);
    }
    public void ZeroBits(int offset)
    {
        // With offset 4 the mask is ~0x30, keeping every bit except 5:4.
        int mask = ~(TWO_BIT_MASK << offset);
        encoded = (byte) ((int) encoded & mask);
    }

    private static int VectorToTwoBitPair(Vector2 vec, int offset)
    {
        return ((ZeroOneInt(vec.x) << 1) | ZeroOneInt(vec.y)) << offset;
    }

    private static int ZeroOneInt(float val)
    {
        // Clamps to [0,1] then rounds, so 0.7 maps to 1 and -3 maps to 0.
        return Mathf.RoundToInt(Mathf.Clamp01(val));
    }

    /// <summary>
    /// Chaining to this() gives encoded a value before the property setters, which read and write
    /// it, run on the struct.
    /// </summary>
    public QuadTexcoords(Vector2 topLeft, Vector2 topRight, Vector2 bottomLeft, Vector2 bottomRight) : this()
    {
		//init
        encoded = 0;
        TopLeft = topLeft;
        TopRight = topRight;
        BottomLeft = bottomLeft;
        BottomRight = bottomRight;
    }

    private QuadTexcoords(byte packed)
    {
        encoded = packed;
    }

    public QuadTexcoords Rotated180()
    {
        return FlippedHorizontally().FlippedVertically();
    }

    public QuadTexcoords FlippedVertically()
    {
        // ret is a copy of this struct, so reading corners from this still sees the original
        // values while ret is overwritten.
        QuadTexcoords ret = this;
        ret.BottomLeft = TopLeft;
        ret.TopLeft = BottomLeft;
        ret.BottomRight = TopRight;
        ret.TopRight = BottomRight;
        return ret;
    }

    public QuadTexcoords FlippedHorizontally()
    {
        QuadTexcoords ret = this;
        ret.TopLeft = TopRight;
        ret.TopRight = TopLeft;
        ret.BottomLeft = BottomRight;
        ret.BottomRight = BottomLeft;
        return ret;
    }

    public byte ToByte()
    {
        return encoded;
    }

    public static QuadTexcoords FromByte(byte packed)
    {
        return new QuadTexcoords(packed);
    }

    /// <summary>
    /// Hash and equality use only the packed byte, so values with identical corners are equal.
    /// </summary>
    public override int GetHashCode()
    {
        return encoded;
    }

    public override bool Equals(object other)
    {
        return other is QuadTexcoords && ((QuadTexcoords)other).encoded == encoded;
    }

    public override string ToString()
    {
        return TopLeft.ToString() + "," + TopRight.ToString() + "," + BottomLeft.ToString() + "," + BottomRight.ToString();
    }

    public Vector2[] ToTexCoordArray()
    {
        return new Vector2[4] { TopRight, BottomRight, BottomLeft, TopLeft };
    }

    public Rect ToRect()
    {
        // Starts at BottomLeft with size 1 or -1 per axis, -1 where TopRight is 0; Default gives
        // position (0,1) and size (1,-1).
        return new Rect(BottomLeft, new Vector2(TopRight.x == 0 ? -1 : 1, TopRight.y == 0 ? -1 : 1));
    }
    public Vector2 Transform(Vector2 pos)
    {
        // Bilinear blend: pos.x moves along the bottom and top edges, pos.y between them, so (0,0)
        // maps to BottomLeft and (1,1) to TopRight; Vector2.Lerp clamps each weight to [0,1].
        return Vector2.Lerp(Vector2.Lerp(BottomLeft, BottomRight, pos.x),
     Vector2.Lerp(TopLeft, TopRight, pos.x), pos.y);
    }
}
