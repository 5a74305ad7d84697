// Sound sets and the records CuriousSound keeps: enum member names are the set folders under
// Resources/Sounds/<Music|SFX|VO>/ ("/" written as "__"); All is the shared set.
public enum CuriousSoundMusic
{
    All
}

public enum CuriousSoundSFX
{
    All,
    House,
    Fetch,
    Simon
}

public enum CuriousSoundVO
{
    All,
    Tutorials
}

public class CuriousSoundMusicData
{
    public string filename;
    public CuriousSoundMusic set;

    public CuriousSoundMusicData() { }

    public CuriousSoundMusicData(string filename, CuriousSoundMusic set)
    {
        this.filename = filename;
        this.set = set;
    }
}

public class CuriousSoundSFXData
{
    public string filename;
    public CuriousSoundSFX set;

    public CuriousSoundSFXData() { }

    public CuriousSoundSFXData(string filename, CuriousSoundSFX set)
    {
        this.filename = filename;
        this.set = set;
    }
}

public class CuriousSoundVOData
{
    public string filename;
    public CuriousSoundVO set;

    public CuriousSoundVOData() { }

    public CuriousSoundVOData(string filename, CuriousSoundVO set)
    {
        this.filename = filename;
        this.set = set;
    }
}

// One line of a VO chain: played in turn by CuriousSound.Update.
public class CuriousSoundVOChain
{
    public string filename;
    public CuriousSoundVO set;
    public float volume;
    public float delay;

    public CuriousSoundVOChain(string filename, CuriousSoundVO set, float volume, float delay)
    {
        this.filename = filename;
        this.set = set;
        this.volume = volume;
        this.delay = delay;
    }
}
