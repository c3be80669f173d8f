/*
 * Wraps one TableCard record, which is fixed once the object is constructed.
 */
namespace RalvaLia.ViewModel
{
    class InputCardAmountViewModel
    {
        /// <summary>
        /// Leaves CardRecord null.
        /// </summary>
        public InputCardAmountViewModel()
        {
        }

        public InputCardAmountViewModel(Model.TableCard cardRecord)
        {
            CardRecord = cardRecord;
        }

        public Model.TableCard CardRecord { get; private set; }
    }
}
