/*
 * Chooses raw or spectrum data and the statistic used to combine its values.
 */
using UnityEngine;
using UnityEngine.UI;
using EnvisionDevSetupTools;
using CP_Util;

public enum VisDataSource
{
    Raw,
    Spectrum
}

public enum VisDataValueType
{
    Average,
    Median,
    Sum,
    Minimum,
    Maximum
}
