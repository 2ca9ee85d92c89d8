/*
 * Runs the example ControlSystem against JSON files in a temporary folder and checks its digital
 * and analog outputs, the files left on disk and the text printed to the console. Each test writes
 * its file, starts a ControlSystem with its processor id, file and one path per signal, then calls
 * ReadFile, Store or WriteFile in the order the scenario needs before asserting. The last tests
 * also use ComponentWriter and ComponentReader against the same processor id as the ControlSystem.
 */
using System;
using System.IO;
using Example;
using Newtonsoft.Json.Linq;
using PrivaVan;
using Xunit;

// The library's state is static and the tests capture the console: one class, run in sequence,
// each test with its own PROCESSORID and folder.
public class JobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the field initializer below gives 101, 102 and
    /// so on, a new id per test.
    /// </summary>
    private static ushort lastProcessorId = 100;
    /// <summary>
    /// CreateTempSubdirectory makes a new uniquely named folder under the system temp path; Dispose
    /// removes it with everything in it.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("privavan").FullName;
    private readonly ushort processorId = ++lastProcessorId;
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Read in a field initializer, before the constructor redirects the console, so Dispose can
    /// put the real writers back.
    /// </summary>
    private readonly TextWriter consoleOut = Console.Out, consoleError = Console.Error;

    public JobTests()
    {
        Console.SetOut(output);
        // Error goes to the same writer, so the assertions also see what the stubs print with
        // Console.Error, such as ErrorLog and ObjectCatchHandler.
        Console.SetError(output);
    }

    public void Dispose()
    {
        Console.SetOut(consoleOut);
        Console.SetError(consoleError);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// With null content nothing is written, so the returned path names a file that does not exist
    /// yet.
    /// </summary>
    private string JsonFile(string name, string content)
    {
        string path = Path.Combine(folder, name);
        if (content != null) File.WriteAllText(path, content);
        return path;
    }

    private ControlSystem Start(string file, params string[] paths)
    {
        return new ControlSystem(processorId, file, paths);
    }

    [Fact]
    public void Job1_DigitalsAreOneForTrueTrueStringAndPositiveNumbers()
    {
        // Ten paths for ten outputs: true, "TRUE", 3 and 0.5 must give 1; 0, -2, "yes", an object,
        // false and a missing key must give 0.
        var cs = Start(JsonFile("d.json", "{\"b\":true,\"s\":\"TRUE\",\"i\":3,\"f\":0.5,\"z\":0,\"n\":-2,\"no\":\"yes\",\"o\":{},\"off\":false}"),
            "b", "s", "i", "f", "z", "n", "no", "o", "off", "missing");
        cs.ReadFile();
        int[] expected = { 1, 1, 1, 1, 0, 0, 0, 0, 0, 0 };
        for (uint i = 1; i <= 10; i++)
            Assert.Equal(expected[i - 1], cs.Digital(i));
    }

    [Fact]
    public void Job2_AnalogsAreTheIntegerAtThePath_ElseZeroAndALoggedError()
    {
        // "name" holds a string and "missing" holds nothing, so both must give 0 and an error
        // mentioning AnalogValue must be printed.
        var cs = Start(JsonFile("a.json", "{\"level\":{\"value\":42},\"name\":\"x\"}"), "level.value", "name", "missing");
        cs.ReadFile();
        Assert.Equal(42, cs.Analog(1));
        Assert.Equal(0, cs.Analog(2));
        Assert.Equal(0, cs.Analog(3));
        Assert.Contains("AnalogValue", output.ToString());
    }

    [Fact]
    public void Job3_StoreBuildsMissingObjectsAndArrayItems_AndSkipsEmptyPaths()
    {
        // Only inputs 1 to 5 are set, so "keep", the sixth path, is stored as false; the empty
        // second path must add nothing.
        var cs = Start(JsonFile("s.json", "{\"grow\":[true],\"keep\":1}"), "a.b.c", "", "arr[3]", "x[1].y", "grow[2]", "keep");
        cs.ReadFile();
        for (uint i = 1; i <= 5; i++) cs.SetStoreInput(i, 1);
        cs.Store();
        // Expected: grow[2] pads index 1 with null, arr[3] builds four items, x[1].y puts an
        // object at index 1, and new keys follow the existing ones in path order.
        Assert.Equal("{\"grow\":[true,null,true],\"keep\":false,\"a\":{\"b\":{\"c\":true}},\"arr\":[null,null,null,true],\"x\":[null,{\"y\":true}]}",
            FileProcessor.objectDictionary[processorId].ToString(Newtonsoft.Json.Formatting.None));
    }

    [Fact]
    public void Job4_WriteSavesTheValuesStoredBetweenReads_ButNothingBeforeAReadOrStore()
    {
        string file = JsonFile("w.json", "{\"on\":false}");
        var cs = Start(file, "on");
        cs.SetDebug(1);
        // Writing before any read or store must leave the file as it was and print a debug
        // message, and no exception may reach the stub's catch handler, which would print "Error
        // in".
        cs.WriteFile();
        Assert.Equal("{\"on\":false}", File.ReadAllText(file));
        Assert.Contains("does not exist in the dictionary", output.ToString());
        Assert.DoesNotContain("Error in", output.ToString());
        cs.ReadFile();
        cs.SetStoreInput(1, 1);
        cs.Store();
        cs.ReadFile();
        // The file on disk still says false here, yet the second read must report the stored true.
        Assert.Equal(1, cs.Digital(1));
        cs.WriteFile();
        Assert.Equal("{\"on\":true}", File.ReadAllText(file));
    }

    [Fact]
    public void Job5_ReadAgainShowsTheChangedFile()
    {
        string file = JsonFile("r.json", "{\"level\":1}");
        var cs = Start(file, "level");
        cs.ReadFile();
        // Changing the file between reads checks that the second read loads 7 rather than keeping
        // 1.
        File.WriteAllText(file, "{\"level\":7}");
        cs.ReadFile();
        Assert.Equal(7, cs.Analog(1));
    }

    [Theory]
    [InlineData("myDemo1.json", "clients[0].rooms", 12)]
    [InlineData("myDemo2.json", "clients[0].zones", 6)]
    public void Job6_AMissingDemoFileIsCreatedFromItsEmbeddedData(string name, string path, int value)
    {
        // No file is written, so ReadFile must create it; for these two names it must hold the
        // embedded demo data, where the path gives 12 or 6.
        string file = JsonFile(name, null);
        var cs = Start(file, path);
        cs.ReadFile();
        Assert.Equal(value, cs.Analog(1));
        Assert.True(File.Exists(file));
    }

    [Fact]
    public void Job6_AMissingPlainFileIsCreatedEmpty()
    {
        string file = JsonFile("new.json", null);
        Start(file, "x").ReadFile();
        // Any other missing file must be created holding just an empty object.
        Assert.Equal("{}", File.ReadAllText(file));
    }

    [Fact]
    public void Job7_DebugHighShowsTheDebugMessages_LowStopsThem()
    {
        var cs = Start(JsonFile("g.json", "{}"), "x");
        cs.SetDebug(1);
        cs.ReadFile();
        Assert.Contains("Creating JObject from file", output.ToString());
        cs.SetDebug(0);
        // Clearing the captured text leaves only what the second read prints to be checked.
        output.GetStringBuilder().Clear();
        File.WriteAllText(Path.Combine(folder, "g.json"), "{\"x\":1}");
        cs.ReadFile();
        Assert.DoesNotContain("Creating JObject", output.ToString());
    }

    [Fact]
    public void Job8_LibraryCallsStoreAndReadStringsAndNumbers()
    {
        var cs = Start(JsonFile("l.json", "{}"), "level");
        cs.ReadFile();
        var writer = new ComponentWriter();
        // Configured with the same processor id as the ControlSystem, so its values must reach the
        // same document.
        writer.Configure(processorId);
        writer.WriteString("room.name", "Lobby");
        writer.WriteAnalog("level", 30);
        var reader = new ComponentReader();
        reader.Configure(processorId);
        reader.AddRequest("room.name", 1);
        string name = null;
        // Set before the next ReadFile, which must call it with the stored string "Lobby".
        reader.updateData = o => name = o.StringValue;
        cs.ReadFile();
        Assert.Equal("Lobby", name);
        Assert.Equal(30, cs.Analog(1));
    }

    [Fact]
    public void AFilesValuesReachOnlyTheModulesWithItsProcessorId()
    {
        var first = Start(JsonFile("1.json", "{\"on\":true}"), "on");
        // Adding 1000 keeps this id clear of the ones other tests take; the second system never
        // reads, so its output must stay 0 after the first one's read.
        var second = new ControlSystem((ushort)(processorId + 1000), JsonFile("2.json", "{\"on\":true}"), new[] { "on" });
        first.ReadFile();
        Assert.Equal(1, first.Digital(1));
        Assert.Equal(0, second.Digital(1));
    }
}
