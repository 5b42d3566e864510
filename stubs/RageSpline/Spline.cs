// Stand-in for the vector-spline plug-in (RageSpline): only the enums its interfaces name.
public class Spline
{
    public enum OutlineType { None }

    public enum CornerType { Default }
}
