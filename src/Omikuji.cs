/// <summary>
/// Weighted pick: ChooseOne draws t in [0, N), subtracts each weight of P in turn and returns the
/// index where t goes negative, so P {30, 70} with t 45 gives 1. It returns -1 if t is at least the
/// sum of P.
/// </summary>
public class Omikuji {
    private readonly int[] p;

    public int[] P {
        get {
            return p;
        }
    }

    private readonly int n;

    public int N {
        get {
            return n;
        }
    }

    public Omikuji(int[] p, int n) {
        this.p = p;
        this.n = n;
    }

    public int ChooseOne() {
        return ChooseOne(OmikujiRandom.Default);
    }

    public int ChooseOne(IOmikujiRandom random) {
        int t = random.Next(n);
        for (int i = 0; i < p.Length; ++i) {
            t -= p[i];
            if (t < 0) {
                return i;
            }
        }
        return -1;
    }
}
