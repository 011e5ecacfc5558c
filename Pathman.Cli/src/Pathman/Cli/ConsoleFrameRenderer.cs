using System.Buffers;
using System.Text;

namespace Pathman.Cli;

internal sealed class ConsoleFrameRenderer : IDisposable
{
    private readonly bool _cursorVisible;

    private int _windowWidth;
    private int _windowHeight;

    private readonly StringBuilder _stringBuilder = new StringBuilder();
    private int _width;
    private bool _clearScreen = true;
    private int _lineCount = 0;

    public ConsoleFrameRenderer()
    {
        _cursorVisible = Console.CursorVisible;
        Console.CursorVisible = false;
    }

    /// <summary>
    /// Current window height.
    /// </summary>
    public int Height { get; private set; }

    public void Begin()
    {
        if (Console.WindowWidth != _windowWidth || Console.WindowHeight != _windowHeight)
        {
            _windowWidth = Console.WindowWidth;
            _windowHeight = Console.WindowHeight;
            _clearScreen = true;
        }

        // Keeps lines one column short of the window edge, but never narrower than 20.
        _width = Math.Max(20, _windowWidth - 1);
        Height = _windowHeight;

        _stringBuilder.Clear();
        _lineCount = 0;
    }

    public void AppendLine(ReadOnlySpan<char> text, ReadOnlySpan<char> suffix = default)
    {
        // Newlines go only between lines, so the frame ends without one.
        if (_lineCount > 0)
        {
            _stringBuilder.AppendLine();
        }

        _lineCount++;

        var max = Math.Max(0, _width - suffix.Length);

        if (text.Length <= max)
        {
            _stringBuilder.Append(text);
        }
        else
        {
            _stringBuilder.Append(text.Slice(0, Math.Max(0, max - 3))).Append("...");
        }

        // Pads every line to the full width so text left by a longer previous frame is
        // overwritten, since Draw then only moves the cursor home. With width 20 and no suffix, a
        // 5-char line gets 15 spaces, and a 25-char line becomes 17 chars plus "..." with no
        // padding.
        _stringBuilder.Append(suffix).Append(' ', Math.Max(0, _width - Math.Min(text.Length, max) - suffix.Length));
    }

    public ConsoleKeyInfo? ReadKey()
    {
        // Wait for a key, checking every 50 ms.
        // Windows terminal does not generate any kind of event for window resizing,
        // so we need to poll the window size.
        // https://github.com/microsoft/terminal/issues/17061

        // By doing this you don't need to make ReadKey async to remain responsive
        // at all times.

        while (!Console.KeyAvailable)
        {
            if (Console.WindowWidth != _windowWidth || Console.WindowHeight != _windowHeight)
            {
                // Abort read and return to the caller to redraw.
                return null;
            }

            Thread.Sleep(50);
        }

        return Console.ReadKey(true);
    }

    public void Invalidate()
    {
        _clearScreen = true;
    }

    public void Draw()
    {
        if (_clearScreen)
        {
            Console.Clear();
            _clearScreen = false;
        }
        else
        {
            Console.SetCursorPosition(0, 0);
        }

        var length = _stringBuilder.Length;
        // The rented array may be longer than requested, so only length chars are written.
        var chars = ArrayPool<char>.Shared.Rent(length);
        try
        {
            _stringBuilder.CopyTo(0, chars, length);
            Console.Out.Write(chars, 0, length);
        }
        finally
        {
            ArrayPool<char>.Shared.Return(chars);
        }
    }

    public void Dispose()
    {
        Console.CursorVisible = _cursorVisible;
    }
}
