//Class for handling globally available data. This class is globally available.
public class Globals
{
}
