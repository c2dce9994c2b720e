/*
 * Supplies the random source for Omikuji: Default uses UnityEngine.Random.Range(0, n), whose int
 * upper bound is exclusive, and ToOmikujiRandom wraps a System.Random. Both give values in [0, n).
 */
using System;

public interface IOmikujiRandom {
    int Next(int n);
}

public static class OmikujiRandom {
    class UnityRandom : IOmikujiRandom {
        public static readonly UnityRandom Default = new UnityRandom();

        public int Next(int n) {
            return UnityEngine.Random.Range(0, n);
        }
    }

    class SystemRandom : IOmikujiRandom {
        readonly Random random;

        public SystemRandom(Random random) {
            this.random = random;
        }

        public int Next(int n) {
            return random.Next(n);
        }
    }

    public static IOmikujiRandom Default {
        get {
            return UnityRandom.Default;
        }
    }

    public static IOmikujiRandom ToOmikujiRandom(this Random random) {
        return new SystemRandom(random);
    }
}
