// Stand-in for the NuGet package FSharp.Collections.ParallelSeq, which is not served here.
// src/Program.cs imports this namespace but calls nothing in it, so the namespace alone is enough.
namespace FSharp.Collections.ParallelSeq { }
