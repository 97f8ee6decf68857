namespace IxtaBex.Tests;

// What many tests use.
public static class TestData
{
    // A number for unique names: digits only, since the pages capitalise the first letter of a name's words.
    public static string Unique() => Random.Shared.Next(100000, 1000000).ToString();

    // A 1x1 PNG: what a browser uploads or the webcam canvas gives.
    public static readonly byte[] Png =
        Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
}
