/*
 * Collects percentages and turns them into an Omikuji whose integer weights sum exactly to n.
 */
using System;
using System.Collections.Generic;

public class OmikujiBuilder {
    double total;

    public double TotalPercent {
        get {
            return total;
        }
    }

    List<double> percents = new List<double>();

    public void AddPercent(double percent) {
        if (total > 100.0d) {
            throw new InvalidOperationException("TotalPercent > 100");
        }
        percents.Add(percent);
        total += percent;
    }

    public Omikuji ToOmikuji(int n = int.MaxValue) {
        // Exact floating comparison: the added percents must total precisely 100.0.
        if (total != 100.0) {
            throw new InvalidOperationException("TotalPercent != 100");
        }

        var list = new List<int>();
        int sum = n;
        foreach (var percent in percents) {
            int p = (int)Math.Round(percent * n * 0.01d);
            list.Add(p);
            sum -= p;
        }
        // Rounding leftovers go to the last weight so the array sums to n; with n 3 and percents
        // 50 and 50, each 1.5 rounds half-to-even to 2, sum ends at -1, and the weights become {2,
        // 1}.
        list[list.Count - 1] += sum;
        return new Omikuji(list.ToArray(), n);
    }
}
