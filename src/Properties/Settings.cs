namespace DeskNotes.Properties {
    using System;
    using System.ComponentModel;
    using System.Configuration;

    internal sealed partial class Settings {

        private bool dynamicCaptionChanging;

        /// <summary>
        /// Raised whenever DynamicCaption changes; the note windows subscribe to it.
        /// </summary>
        public event EventHandler DynamicCaptionPropChangedEvent;

        protected override void OnSettingChanging(object sender, SettingChangingEventArgs e) {
            base.OnSettingChanging(sender, e);
            if (e.SettingName == "DynamicCaption" && !e.Cancel) {
                // NoteForm adds its MouseHover handlers each time it hears of a change, so setting
                // the same value again is not reported.
                dynamicCaptionChanging = !e.NewValue.Equals(this.DynamicCaption);
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.OnPropertyChanged(sender, e);
            if (e.PropertyName == "DynamicCaption" && dynamicCaptionChanging) {
                dynamicCaptionChanging = false;
                if (DynamicCaptionPropChangedEvent != null) {
                    DynamicCaptionPropChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        public override void Save() {
            // Mono's LocalFileSettingsProvider writes a setting that was never assigned (still its
            // default, or not yet read) as an empty value, which reads back as "" (Culture) or
            // Color.Empty; a value assigned is written as itself.
            foreach (SettingsPropertyValue value in PropertyValues) {
                value.PropertyValue = value.PropertyValue;
            }
            base.Save();
        }
    }
}
