// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool: a bool kept masked in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        static readonly Random KeySource = new Random();

        byte currentCryptoKey;
        int hiddenValue;

        ObscuredBool(bool value)
        {
            lock (KeySource)
            {
                currentCryptoKey = (byte)KeySource.Next(1, 256);
            }
            hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
        }

        public bool GetDecrypted()
        {
            // The default struct (never assigned) reads as false.
            return currentCryptoKey != 0 && (hiddenValue ^ currentCryptoKey) == 213;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.GetDecrypted();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && ((ObscuredBool)obj).GetDecrypted() == GetDecrypted();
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
