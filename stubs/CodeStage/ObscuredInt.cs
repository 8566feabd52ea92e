// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: an int kept masked in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        static readonly Random KeySource = new Random();

        int currentCryptoKey;
        int hiddenValue;

        ObscuredInt(int value)
        {
            lock (KeySource)
            {
                currentCryptoKey = KeySource.Next(1, int.MaxValue);
            }
            hiddenValue = value ^ currentCryptoKey;
        }

        public int GetDecrypted()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.GetDecrypted();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && ((ObscuredInt)obj).GetDecrypted() == GetDecrypted();
        }

        public override int GetHashCode()
        {
            return GetDecrypted().GetHashCode();
        }

        public override string ToString()
        {
            return GetDecrypted().ToString();
        }
    }
}
