using System;

/// <summary>
/// The game's bundle version.
/// </summary>
public class TrackedBundleVersion
{
    public readonly TrackedBundleVersionInfo current = new TrackedBundleVersionInfo("1.0");
}

/// <summary>
/// A dotted version that compares part by part with a version string. Parts that are missing or
/// not numbers count as 0, so the empty string is the lowest version.
/// </summary>
public class TrackedBundleVersionInfo
{
    public readonly string version;

    public TrackedBundleVersionInfo(string version)
    {
        this.version = version;
    }

    public static bool operator >(TrackedBundleVersionInfo info, string other)
    {
        return Compare(info.version, other) > 0;
    }

    public static bool operator <(TrackedBundleVersionInfo info, string other)
    {
        return Compare(info.version, other) < 0;
    }

    static int Compare(string a, string b)
    {
        string[] partsA = a.Split('.');
        string[] partsB = (b ?? "").Split('.');
        for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
        {
            int difference = Part(partsA, i).CompareTo(Part(partsB, i));
            if (difference != 0)
            {
                return difference;
            }
        }
        return 0;
    }

    static int Part(string[] parts, int index)
    {
        int value;
        return index < parts.Length && int.TryParse(parts[index], out value) ? value : 0;
    }
}
