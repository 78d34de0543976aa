// Stand-in plumbing, not a vendor SDK: lets the test assembly (and only it) reach the internal
// setters with which a test gives a store stand-in another answer than "unpaid".
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]
