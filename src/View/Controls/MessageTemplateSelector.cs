/*
 * Chooses a data template for each chat message: the user's own messages get sentTemplate, all
 * others get recievedTemplate.
 */
using Send2Phone.Model;
using System.Windows;
using System.Windows.Controls;

namespace Send2Phone.View.Controls
{
    class MessageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate sentTemplate { get; set; }

        public DataTemplate recievedTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not a Message fail on the cast, and a null item fails on the property
            // read.
            if (((Message)item).OwnMessage)
            {
                return this.sentTemplate;
            }
            else
            {
                return this.recievedTemplate;
            }
        }
    }
}
