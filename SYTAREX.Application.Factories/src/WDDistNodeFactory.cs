/*
 * Creates WDDistNode records with zero input and sensor ids and a null Disable value. The async
 * path then adds a Name from the validation list using the node prefix, with no access id
 * adjustment.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System;
using System.Data.SqlTypes;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDDistNodeFactory
    {
        public DefaultsId DefaultId { get; set; }


        public WDDistNode CreateWDDistNode()
        {
            var node = new WDDistNode();
            SetDefault(node);
            return node;
        }

        public void CopyFromOther(WDDistNode source, WDDistNode target)
        {
        }

        /// <summary>
        /// Sets both link ids to 0 and Disable to null rather than false.
        /// </summary>
        public void SetDefault(WDDistNode node)
        {
            node.DigitalInputId = 0;
            node.Disable = null;
            node.PressureSensorId = 0;
        }

        public async Task<WDDistNode> CreateWDDistNode(ValidationWDDistNodes validationList)
        {
            var dn = new WDDistNode();
            await SetDefault(dn, validationList);
            return dn;
        }

        /// <summary>
        /// The plain defaults run first; the awaited lookup then sets Name.
        /// </summary>
        public async Task SetDefault(WDDistNode ws, ValidationWDDistNodes validationList)
        {
            SetDefault(ws);
            ws.Name = await validationList.GetNextEmptyValue(nameof(ws.Name), IccDictionary.WDDistNodeDef_WDDistNodeAutoNameStart);
        }
    }
}
