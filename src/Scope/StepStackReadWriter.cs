/*
 * Serializes a step stack as a count followed by each step ID as a 32-bit integer, and reads that
 * layout back by pushing the IDs in file order.
 */
using System.IO;
using System.Linq;

namespace Scope
{
    public class StepStackReadWriter : IStepStackReadWriter
    {
        public void Write(BinaryWriter writer, IStepStack stepStack)
        {
            var stepStackEnumration = stepStack.PeekStack();

            writer.Write(stepStackEnumration.Count());
            // A Stack enumerates from top to bottom, so reversing writes the bottom first; pushes
            // of 1, 2, 3 are written as 3, 1, 2, 3, and Read rebuilds 3 on top.
            foreach (var entry in stepStackEnumration.Reverse())
                writer.Write(entry);
        }

        public void Read(BinaryReader reader, IStepStack stepStack)
        {
            var numStackEntries = reader.ReadInt32();
            var numRead = 0;
            while (numRead++ < numStackEntries)
            {
                var stackEntry = reader.ReadInt32();
                stepStack.PushStep(stackEntry);
            }
        }
    }
}
