/*
 * Reshapes a progress value through a chosen easing curve. Juice takes perc, normally 0 to 1, and
 * returns the curved value. LINEAR and any flavor without a case return perc unchanged.
 */
using UnityEngine;

public static class Tools
{
    public enum Flavor
    {
        LINEAR,
        SIN,
        COS,
        QUAD,
        CUBE,
        SMOOTH,
        SMOOTHER,
        DAMP,
        CUBE_UP,
        CUBE_DOWN
    }

    public static float Juice(float perc, Flavor flavor)
    {
        switch (flavor)
        {
            case Flavor.SIN:
                perc = Mathf.Sin(perc * Mathf.PI * 0.5f);
                break;
            case Flavor.COS:
                perc = 1 - Mathf.Cos(perc * Mathf.PI * 0.5f);
                break;
            case Flavor.QUAD:
                perc *= perc;
                break;
            case Flavor.CUBE:
                perc = perc * perc * perc;
                break;
            case Flavor.SMOOTH:
                // Smoothstep: perc 0.5 gives 0.25*(3-1)=0.5, and both ends have zero slope.
                perc = perc * perc * (3 - 2 * perc);
                break;
            case Flavor.SMOOTHER:
                perc = perc * perc * perc * (perc * (6 * perc - 15) + 10);
                break;
            case Flavor.DAMP:
                // Oscillates with period 0.4 and an amplitude scaled by 0.6/(perc-4.2). At perc
                // 0.1 this is -0.146*sin(pi/2), about -0.146, and it returns 0 at perc 0 and 1.
                perc = 0.6f / (perc - 4.2f) * Mathf.Sin(2 * Mathf.PI * perc / 0.4f);
                break;
            case Flavor.CUBE_UP:
                // Eases out: perc 0.5 gives -0.125+1=0.875.
                perc = (perc - 1) * (perc - 1) * (perc - 1) + 1;
                break;
            case Flavor.CUBE_DOWN:
                perc = perc * perc * perc;
                break;
        }

        return perc;
    }
}
