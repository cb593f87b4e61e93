using Lanretor.Util;

namespace Lanretor.Data
{
    /// <summary>
    /// Keeps an int in memory only masked with a per-instance random key. Two values compare by
    /// the number they hold, whatever their keys.
    /// </summary>
    public struct EncryptedInt
    {
        private readonly int _key;
        private readonly int _masked;

        public EncryptedInt(int value)
        {
            _key = ThreadSafeRandom.ThisThreadsRandom.Next(int.MinValue, int.MaxValue);
            _masked = value ^ _key;
        }

        private int Decrypt()
        {
            return _masked ^ _key;
        }

        public static bool operator ==(EncryptedInt a, EncryptedInt b)
        {
            return a.Decrypt() == b.Decrypt();
        }

        public static bool operator !=(EncryptedInt a, EncryptedInt b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is EncryptedInt && this == (EncryptedInt)obj;
        }

        public override int GetHashCode()
        {
            return Decrypt().GetHashCode();
        }
    }
}
