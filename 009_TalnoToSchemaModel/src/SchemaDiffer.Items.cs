using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.SchemaModel
{
    public static partial class SchemaDiffer
    {
        /// <summary>
        /// Keys, checks and indexes matched by id: one on the edited side only is added, one on the
        /// original side only is dropped, and one on both sides is changed when its definition or its
        /// name differs (a name-only change is marked as a rename).
        /// </summary>
        private static void DiffByIdentity<T>(List<T> original, List<T> edited, ChangeKind added, ChangeKind dropped, ChangeKind changed,
            string what, Func<T, T, bool> sameDefinition, Action<ChangeKind, Guid?, object, object, string, bool> add) where T : ItemDesign
        {
            foreach (var item in edited.Where(e => !original.Any(o => o.Id == e.Id)))
                add(added, item.Id, null, item, what + " " + Label(item) + " added", false);
            foreach (var item in original.Where(o => !edited.Any(e => e.Id == o.Id)))
                add(dropped, item.Id, item, null, what + " " + Label(item) + " dropped", false);
            foreach (var item in edited)
            {
                var before = original.FirstOrDefault(o => o.Id == item.Id);
                if (before == null)
                    continue;
                var definitionChanged = !sameDefinition(before, item);
                var nameChanged = !Same(before.Name, item.Name);
                if (definitionChanged || nameChanged)
                    add(changed, item.Id, before, item,
                        what + " " + Label(item) + " changed" + (definitionChanged ? string.Empty : ", name"), !definitionChanged);
            }
        }
    }
}
