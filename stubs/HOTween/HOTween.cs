// Stand-in for HOTween: the files only import its namespace, which needs one type to exist.
namespace Holoville.HOTween { public static class HOTween { } }
