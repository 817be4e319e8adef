// This is a class that takes in runway data

[System.Serializable]
public class RunwayJS : FMCDataJS
{
    public string airport_ident;
    public string he_ident;
    public void copy(RunwayJS rwy)
    {
        airport_ident = rwy.airport_ident;
        he_ident = rwy.he_ident;
    }
}
