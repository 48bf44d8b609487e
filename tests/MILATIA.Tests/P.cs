namespace MILATIA.Tests { public class Placeholder { [Xunit.Fact] public void Runs() { } } }
