namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Word versions the add-in tells apart, oldest first, so they compare by age.
    /// </summary>
    public enum WordVersion
    {
        V2003OrBelow,
        V2007,
        V2010,
        V2013,
        V2016OrAbove
    }
}
