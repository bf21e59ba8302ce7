/*
 * Creates SrcDecAdapter records for a field unit. A private SetDefault sets the unit id and Port
 * 80. The synchronous CreateSrcDecAdapter returns just that, with no name. The async path also
 * adds a Name, built from a prefix adjusted by the access id and resolved through the validation
 * list.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using System.ComponentModel.Composition;
using SYTAREX.Resources;
using System.Threading.Tasks;
using System;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class SrcDecAdapterFactory
    {
        public async Task<SrcDecAdapter> CreateSrcDecAdapter(int fuId, ValidationSrcDecAdapters validationList, int? fieldUnitAccessId)
        {
            var adapter = new SrcDecAdapter();
            await this.SetDefault(adapter, fuId, validationList, fieldUnitAccessId);
            return adapter;
        }

        public SrcDecAdapter CreateSrcDecAdapter(int fuId)
        {
            var adapter = new SrcDecAdapter();
            SetDefault(adapter, fuId);
            return adapter;
        }

        /// <summary>
        /// The private defaults run first, so the adapter has its field unit and port before the
        /// awaited lookup sets Name.
        /// </summary>
        public async Task SetDefault(SrcDecAdapter adapter, int fuId, ValidationSrcDecAdapters validationList, int? fieldUnitAccessId)
        {
            SetDefault(adapter, fuId);
            var newName = IccDictionary.Factory_SrcDecAdapter;
            newName = ProjectBL.GetNewNameStart(fieldUnitAccessId, newName);
            adapter.Name = await validationList.GetNextEmptyValue(nameof(adapter.Name), newName);
        }

        /// <summary>
        /// This overload is private, so outside callers reach these defaults only through the
        /// Create methods or the async SetDefault.
        /// </summary>
        private void SetDefault(SrcDecAdapter adapter, int fuId)
        {
            adapter.FieldUnitId = fuId;
            adapter.Port = 80;
        }

        public void CopyFromAnother(SrcDecAdapter source, SrcDecAdapter target)
        { 
        }
    }
}
