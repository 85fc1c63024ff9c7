using System;

namespace Scope
{
  /// <summary>
  /// A SerializableDictionary that maps <see cref="Step.ID"/>
  /// to <see cref="Checklist"/> instances.
  /// </summary>
  [Serializable]
  class ChecklistDictionary: SerializableDictionary<int, Checklist> {}
}
