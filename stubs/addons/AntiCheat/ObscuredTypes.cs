// Stands in for the Anti-Cheat Toolkit's ObscuredUInt and ObscuredFloat (CodeStage): values kept in
// memory XOR-ed with a random key, read and written through implicit conversions.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Each conversion into either struct draws a fresh key from one shared Random, locked so that
    /// threads can draw keys at once; floats are hidden through their 32-bit pattern, and equality,
    /// hashing and text all use the decoded value.
    /// </summary>
    internal static class ObscuredKeys
    {
        private static readonly System.Random s_Random = new System.Random();

        internal static int Next()
        {
            lock (s_Random)
                return s_Random.Next(int.MinValue, int.MaxValue);
        }
    }

    [System.Serializable]
    public struct ObscuredUInt : System.IEquatable<ObscuredUInt>
    {
        private uint m_Key;
        private uint m_Hidden;

        private ObscuredUInt(uint value)
        {
            m_Key = (uint)ObscuredKeys.Next();
            m_Hidden = value ^ m_Key;
        }

        private uint Value
        {
            get { return m_Hidden ^ m_Key; }
        }

        public static implicit operator ObscuredUInt(uint value)
        {
            return new ObscuredUInt(value);
        }

        public static implicit operator uint(ObscuredUInt value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredUInt other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredUInt && Equals((ObscuredUInt)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    [System.Serializable]
    public struct ObscuredFloat : System.IEquatable<ObscuredFloat>
    {
        private int m_Key;
        private int m_Hidden;

        private ObscuredFloat(float value)
        {
            m_Key = ObscuredKeys.Next();
            m_Hidden = System.BitConverter.SingleToInt32Bits(value) ^ m_Key;
        }

        private float Value
        {
            get { return System.BitConverter.Int32BitsToSingle(m_Hidden ^ m_Key); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredFloat other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
