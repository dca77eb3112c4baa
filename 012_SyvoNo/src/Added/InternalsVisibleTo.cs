// The tests (tests/SyvoNo.Tests) call the program's internal classes directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SyvoNo.Tests")]
