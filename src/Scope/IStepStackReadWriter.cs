/*
 * Writes a step stack to a binary stream and reads one back into an existing stack.
 */
using System.IO;

namespace Scope
{
	public interface IStepStackReadWriter
	{
		void Write(BinaryWriter writer, IStepStack stepStack);
		void Read(BinaryReader reader, IStepStack stepStack);
	}
}
