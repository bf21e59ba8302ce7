/*
 * Unit tests for several sytaRex.Application pieces, each test class standing alone. They cover
 * QueuePlanner's green and blue queues, InstagramUsernameInput.Normalize, the length-prefixed
 * FramedJsonStream, SingleInstanceCoordinator.Parse and UnavailableLicenseGuard. The QueuePlanner
 * tests share P, which builds a Profile whose pk and username texts come from its id, and two
 * folders, 20 with sort 0 and 10 with sort 1.
 */
using System.Buffers.Binary;
using sytaRex.Application;
using sytaRex.Core;
using Xunit;

namespace sytaRex.Application.Tests;

public class QueuePlannerTests
{
    private static Profile P(long id, long? folder, int sort) =>
        new(id, $"pk{id}", $"user{id}", folder, sort, null, "c", "u");

    private static readonly Folder[] Folders = [new(10, "B", 1, "c", "u"), new(20, "A", 0, "c", "u")];

    [Fact]
    public void GreenQueueOrdersFoldersThenRootAndKeepsOnlyTheSelection()
    {
        // Folder 20 comes first, then folder 10, then profiles with no folder, each ordered by
        // sort. That gives 4, then 3 (sort 0) before 2 (sort 1), then root profile 1. Profiles 5
        // and 6 were not selected, and the repeated 1 appears only once.
        var profiles = new[] { P(1, null, 0), P(2, 10, 1), P(3, 10, 0), P(4, 20, 5), P(5, 20, 0), P(6, 10, 2) };

        var queue = QueuePlanner.BuildGreenQueue(Folders, profiles, [1, 2, 3, 4, 1]);

        Assert.Equal([4L, 3, 2, 1], queue.Select(item => item.ProfileId));
        // Positions count from 1, and each item carries the profile's pk, username and folder id.
        Assert.Equal([1, 2, 3, 4], queue.Select(item => item.Position));
        Assert.Equal(("pk3", "user3", (long?)10), (queue[1].InstagramPk, queue[1].Username, queue[1].FolderId));
    }

    [Fact]
    public void GreenQueueRefusesAnEmptyOrStaleSelection()
    {
        var profiles = new[] { P(1, null, 0) };

        // An empty selection throws InvalidOperationException, and so does a selection naming an
        // id with no profile (99).
        Assert.Throws<InvalidOperationException>(() => QueuePlanner.BuildGreenQueue(Folders, profiles, []));
        Assert.Throws<InvalidOperationException>(() => QueuePlanner.BuildGreenQueue(Folders, profiles, [1, 99]));
    }

    [Fact]
    public void BlueQueueStartsAtTheChosenProfileAndStaysInItsFolder()
    {
        var profiles = new[] { P(1, 10, 0), P(2, 10, 1), P(3, 10, 2), P(4, 20, 3), P(5, null, 4) };

        // Starting at profile 2 in folder 10, the queue takes it and the profiles after it in the
        // same folder by sort, which is only 3. Profile 1 comes before it, and 4 and 5 lie outside
        // the folder. An unknown start id gives an empty queue rather than an error.
        var queue = QueuePlanner.BuildBlueQueue(profiles, 2);

        Assert.Equal([2L, 3], queue.Select(item => item.ProfileId));
        Assert.Equal([1, 2], queue.Select(item => item.Position));
        Assert.Empty(QueuePlanner.BuildBlueQueue(profiles, 99));
    }
}

public class InstagramUsernameInputTests
{
    /// <summary>
    /// Input may have surrounding spaces or a leading @. It may also be a profile link with or
    /// without scheme and www, extra path and query, surrounding words, or a percent-encoded @.
    /// Each case reduces to the bare username.
    /// </summary>
    [Theory]
    [InlineData("  @some.user ", "some.user")]
    [InlineData("https://www.instagram.com/some_user/reels/?igsh=x", "some_user")]
    [InlineData("instagram.com/some_user", "some_user")]
    [InlineData("veja https://instagram.com/%40some_user?x=1 agora", "some_user")]
    public void NormalizesUsernamesAndProfileLinks(string input, string expected) =>
        Assert.Equal(expected, InstagramUsernameInput.Normalize(input));

    /// <summary>
    /// Each of these is refused with InvalidOperationException: a reels path without a username, a
    /// different host, a space inside the name, and empty input.
    /// </summary>
    [Theory]
    [InlineData("https://www.instagram.com/reels/abc")]
    [InlineData("https://example.com/some_user")]
    [InlineData("some user")]
    [InlineData("")]
    public void RefusesWhatIsNotAProfile(string input) =>
        Assert.Throws<InvalidOperationException>(() => InstagramUsernameInput.Normalize(input));
}

public class FramedJsonStreamTests
{
    [Fact]
    public async Task FramesMessagesAndEndsCleanlyBetweenThem()
    {
        using var stream = new MemoryStream();
        await FramedJsonStream.WriteAsync(stream, "{\"type\":\"bridge.hello\"}");
        await FramedJsonStream.WriteAsync(stream, "{\"v\":\"ção\"}");
        // Each frame starts with its payload length as a little-endian Int32, and the first JSON
        // is 23 bytes long. The second message holds non-ASCII characters and must come back
        // unchanged.
        Assert.Equal(23, BinaryPrimitives.ReadInt32LittleEndian(stream.ToArray()));

        stream.Position = 0;
        Assert.Equal("{\"type\":\"bridge.hello\"}", await FramedJsonStream.ReadAsync(stream));
        Assert.Equal("{\"v\":\"ção\"}", await FramedJsonStream.ReadAsync(stream));
        // When the stream ends between frames, ReadAsync returns null instead of throwing.
        Assert.Null(await FramedJsonStream.ReadAsync(stream));
    }

    [Fact]
    public async Task RejectsOversizeEmptyAndBrokenFrames()
    {
        // Writing rejects a message larger than maximumMessageBytes (11 against 10) and also an
        // empty one.
        await Assert.ThrowsAsync<InvalidDataException>(() => FramedJsonStream.WriteAsync(new MemoryStream(), new string('a', 11), maximumMessageBytes: 10));
        await Assert.ThrowsAsync<InvalidDataException>(() => FramedJsonStream.WriteAsync(new MemoryStream(), ""));

        // Builds a four-byte length prefix followed by payloadBytes zero bytes, so the declared
        // length and the real payload can differ.
        static MemoryStream Frame(int length, int payloadBytes)
        {
            var bytes = new byte[4 + payloadBytes];
            BinaryPrimitives.WriteInt32LittleEndian(bytes, length);
            return new MemoryStream(bytes);
        }

        // A declared length that is over the limit, zero or negative gives InvalidDataException. A
        // payload shorter than declared (2 of 5 bytes) or a prefix cut to two bytes gives
        // EndOfStreamException.
        await Assert.ThrowsAsync<InvalidDataException>(() => FramedJsonStream.ReadAsync(Frame(11, 11), maximumMessageBytes: 10));
        await Assert.ThrowsAsync<InvalidDataException>(() => FramedJsonStream.ReadAsync(Frame(0, 0)));
        await Assert.ThrowsAsync<InvalidDataException>(() => FramedJsonStream.ReadAsync(Frame(-1, 0)));
        await Assert.ThrowsAsync<EndOfStreamException>(() => FramedJsonStream.ReadAsync(Frame(5, 2)));
        await Assert.ThrowsAsync<EndOfStreamException>(() => FramedJsonStream.ReadAsync(new MemoryStream([5, 0])));
    }
}

public class SingleInstanceCoordinatorTests
{
    [Fact]
    public void ParseMarksOnlyAReplacementLaunchAsExitIfRunning()
    {
        // Only the --wait-for-pid form sets ExitIfRunning. No arguments, or another switch, leaves
        // it false.
        Assert.False(SingleInstanceCoordinator.Parse([]).ExitIfRunning);
        Assert.False(SingleInstanceCoordinator.Parse(["--startup-timing"]).ExitIfRunning);
        Assert.True(SingleInstanceCoordinator.Parse(["--wait-for-pid", "4242"]).ExitIfRunning);
    }
}

public class UnavailableLicenseGuardTests
{
    [Fact]
    public async Task DeniesEveryOperation()
    {
        // CanOperate is false, and every LicensedOperation from Enum.GetValues throws with code
        // configuration_unavailable. The async reserve and bind calls also throw
        // LicenseAuthorizationException.
        ILicenseGuard guard = UnavailableLicenseGuard.Instance;
        Assert.False(guard.Status.CanOperate);

        foreach (var operation in Enum.GetValues<LicensedOperation>())
        {
            var denied = Assert.Throws<LicenseAuthorizationException>(() => guard.Demand(operation, "123"));
            Assert.Equal("configuration_unavailable", denied.Code);
        }

        await Assert.ThrowsAsync<LicenseAuthorizationException>(() => guard.ReserveProfileAsync("some_user"));
        await Assert.ThrowsAsync<LicenseAuthorizationException>(() => guard.BindProfileAsync("some_user", "123", "token"));
    }
}
