namespace Module_PM1703MO1.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класса с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Module_PM1703MO1.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Прибор излучает гамма.
        /// </summary>
        internal static string ALARM_GAMMA {
            get {
                return ResourceManager.GetString("ALARM_GAMMA", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Прибор излучает нейтроны.
        /// </summary>
        internal static string ALARM_NEUTRON {
            get {
                return ResourceManager.GetString("ALARM_NEUTRON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Another instance of program is working..
        /// </summary>
        internal static string Alert_AnotherInstanceOfProgramIsWorking {
            get {
                return ResourceManager.GetString("Alert_AnotherInstanceOfProgramIsWorking", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить изменение установок тревожной сигнализации.
        /// </summary>
        internal static string Allow_Alarm_Setup {
            get {
                return ResourceManager.GetString("Allow_Alarm_Setup", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить режим автокалибровки.
        /// </summary>
        internal static string Allow_Autocalbration {
            get {
                return ResourceManager.GetString("Allow_Autocalbration", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить звуковое подтверждение нажатия кнопок.
        /// </summary>
        internal static string Allow_Button_Sound {
            get {
                return ResourceManager.GetString("Allow_Button_Sound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Allow change sound volume.
        /// </summary>
        internal static string Allow_Change_Sound_Volume {
            get {
                return ResourceManager.GetString("Allow_Change_Sound_Volume", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить обнуление накопленной дозы.
        /// </summary>
        internal static string Allow_Dose_Reset {
            get {
                return ResourceManager.GetString("Allow_Dose_Reset", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить звуковой сигнал окончания калибровки.
        /// </summary>
        internal static string Allow_End_Calibration_Beep {
            get {
                return ResourceManager.GetString("Allow_End_Calibration_Beep", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить Измерительный режим.
        /// </summary>
        internal static string Allow_Measurement_Mode {
            get {
                return ResourceManager.GetString("Allow_Measurement_Mode", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить режим поиска.
        /// </summary>
        internal static string Allow_Search_Mode {
            get {
                return ResourceManager.GetString("Allow_Search_Mode", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить звуковой сигнал.
        /// </summary>
        internal static string Allow_Sound {
            get {
                return ResourceManager.GetString("Allow_Sound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить отключение звука при  offана.
        /// </summary>
        internal static string Allow_Sound_As_Light {
            get {
                return ResourceManager.GetString("Allow_Sound_As_Light", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить звуковой сигнал начала калибровки.
        /// </summary>
        internal static string Allow_Start_Calibration_Beep {
            get {
                return ResourceManager.GetString("Allow_Start_Calibration_Beep", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить Вибросигнализацию.
        /// </summary>
        internal static string Allow_Vibrator {
            get {
                return ResourceManager.GetString("Allow_Vibrator", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure want to clear history from device?.
        /// </summary>
        internal static string Are_you_sure_want_to_clear_history_from_device {
            get {
                return ResourceManager.GetString("Are_you_sure_want_to_clear_history_from_device", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите обнулить накопленную дозу?.
        /// </summary>
        internal static string Are_you_sure_want_to_reset_accumulated_dose {
            get {
                return ResourceManager.GetString("Are_you_sure_want_to_reset_accumulated_dose", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure want to reset factory settings?.
        /// </summary>
        internal static string Are_you_sure_want_to_reset_factory_settings {
            get {
                return ResourceManager.GetString("Are_you_sure_want_to_reset_factory_settings", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure want to write device settings?.
        /// </summary>
        internal static string Are_you_sure_want_to_write_device_settings {
            get {
                return ResourceManager.GetString("Are_you_sure_want_to_write_device_settings", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Фоновый режим.
        /// </summary>
        internal static string BACKGROUND {
            get {
                return ResourceManager.GetString("BACKGROUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bad_reply.
        /// </summary>
        internal static string Bad_reply {
            get {
                return ResourceManager.GetString("Bad_reply", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Калибровка.
        /// </summary>
        internal static string CALIBRATION {
            get {
                return ResourceManager.GetString("CALIBRATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can_t connect to device!.
        /// </summary>
        internal static string Cant_connect_to_device {
            get {
                return ResourceManager.GetString("Cant_connect_to_device", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменен режим прибора или коэф. чувствительности к нейтронам.
        /// </summary>
        internal static string CHANGE_N_COEFF {
            get {
                return ResourceManager.GetString("CHANGE_N_COEFF", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение параметров звуковой и вибросигнализации.
        /// </summary>
        internal static string CHANGE_SIGNALIZATION {
            get {
                return ResourceManager.GetString("CHANGE_SIGNALIZATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на The operation has been successfully completed. Clear history from device..
        /// </summary>
        internal static string Clear_history_operation_success {
            get {
                return ResourceManager.GetString("Clear_history_operation_success", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Именен коэффициент чувствительности к нейтронам.
        /// </summary>
        internal static string CoeffNNeutronIsChanged {
            get {
                return ResourceManager.GetString("CoeffNNeutronIsChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Confirm operation.
        /// </summary>
        internal static string Confirm_operation {
            get {
                return ResourceManager.GetString("Confirm_operation", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Прибор выключен.
        /// </summary>
        internal static string DEV_OFF {
            get {
                return ResourceManager.GetString("DEV_OFF", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Прибор включен.
        /// </summary>
        internal static string DEV_ON {
            get {
                return ResourceManager.GetString("DEV_ON", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Device Reset.
        /// </summary>
        internal static string DeviceReset {
            get {
                return ResourceManager.GetString("DeviceReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на N/A.
        /// </summary>
        internal static string DevInfo_N_A {
            get {
                return ResourceManager.GetString("DevInfo_N_A", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Порог мощности дозы 1 превышен.
        /// </summary>
        internal static string DOSE_RATE_THRESHOLD1_EXCEEDED {
            get {
                return ResourceManager.GetString("DOSE_RATE_THRESHOLD1_EXCEEDED", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Порог мощности дозы 2 превышен.
        /// </summary>
        internal static string DOSE_RATE_THRESHOLD2_EXCEEDED {
            get {
                return ResourceManager.GetString("DOSE_RATE_THRESHOLD2_EXCEEDED", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Порог дозы превышен.
        /// </summary>
        internal static string DOSE_THRESHOLD_EXCEEDED {
            get {
                return ResourceManager.GetString("DOSE_THRESHOLD_EXCEEDED", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Накопленная доза первого порога превышения.
        /// </summary>
        internal static string DoseAlarm1_Excess {
            get {
                return ResourceManager.GetString("DoseAlarm1_Excess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Накопленная доза второго порога превышения.
        /// </summary>
        internal static string DoseAlarm2_Excess {
            get {
                return ResourceManager.GetString("DoseAlarm2_Excess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Мощность дозы порог 1.
        /// </summary>
        internal static string DoseRateThreshold1 {
            get {
                return ResourceManager.GetString("DoseRateThreshold1", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Light level.
        /// </summary>
        internal static string DoseRateThresholdBT {
            get {
                return ResourceManager.GetString("DoseRateThresholdBT", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Мощность дозы гамма - излучения.
        /// </summary>
        internal static string DoseRateValue {
            get {
                return ResourceManager.GetString("DoseRateValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Накопленная доза гамма - излучения.
        /// </summary>
        internal static string DoseValue {
            get {
                return ResourceManager.GetString("DoseValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить установку коэф. чувствительности к нейтронам.
        /// </summary>
        internal static string Enable_Coeff__n_Setup {
            get {
                return ResourceManager.GetString("Enable_Coeff__n_Setup", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить выбор режимов 0 - 9.
        /// </summary>
        internal static string Enable_Mode_0_9 {
            get {
                return ResourceManager.GetString("Enable_Mode_0_9", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить регистрацию нейтронного излуч..
        /// </summary>
        internal static string Enable_neutron_registration {
            get {
                return ResourceManager.GetString("Enable_neutron_registration", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить вход в режим ПОИСК из  измерительного режима.
        /// </summary>
        internal static string Enable_Search_In_Measurement_Mode {
            get {
                return ResourceManager.GetString("Enable_Search_In_Measurement_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инфракрасный адаптер недоступен. Проверьте соединение адаптера и попробуйте снова..
        /// </summary>
        internal static string Error_IR_adapter_is_not_found {
            get {
                return ResourceManager.GetString("Error_IR_adapter_is_not_found", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Error while clearing history from device!.
        /// </summary>
        internal static string Error_while_clearing_history_from_device {
            get {
                return ResourceManager.GetString("Error_while_clearing_history_from_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error while factory reset!.
        /// </summary>
        internal static string Error_while_factory_reset {
            get {
                return ResourceManager.GetString("Error_while_factory_reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error while read-write parameters!.
        /// </summary>
        internal static string Error_while_read_write_parameters {
            get {
                return ResourceManager.GetString("Error_while_read_write_parameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения чтения с прибора, проверьте соединение с прибором и попробуйте снова..
        /// </summary>
        internal static string Error_while_reading_from_device {
            get {
                return ResourceManager.GetString("Error_while_reading_from_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error while reading history!.
        /// </summary>
        internal static string Error_while_reading_history {
            get {
                return ResourceManager.GetString("Error_while_reading_history", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Error while reading device status!.
        /// </summary>
        internal static string Error_while_reading_status {
            get {
                return ResourceManager.GetString("Error_while_reading_status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error while device dose reset!.
        /// </summary>
        internal static string Error_while_resetting_device_dose {
            get {
                return ResourceManager.GetString("Error_while_resetting_device_dose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения записи в прибор, проверьте соединение с прибором и попробуйте снова..
        /// </summary>
        internal static string Error_while_writing_to_device {
            get {
                return ResourceManager.GetString("Error_while_writing_to_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        internal static string Error1 {
            get {
                return ResourceManager.GetString("Error1", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на The operation has been successfully completed. Factory reset..
        /// </summary>
        internal static string Factory_reset_operation_success {
            get {
                return ResourceManager.GetString("Factory_reset_operation_success", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Экстремальный режим.
        /// </summary>
        internal static string GammaRegistration {
            get {
                return ResourceManager.GetString("GammaRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на History.
        /// </summary>
        internal static string History_txt {
            get {
                return ResourceManager.GetString("History_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия аппаратуры.
        /// </summary>
        internal static string HW {
            get {
                return ResourceManager.GetString("HW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Inconsistent data received. Please check connection with device and try again..
        /// </summary>
        internal static string Inconsistent_data_received {
            get {
                return ResourceManager.GetString("Inconsistent_data_received", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Indication - EL EL EL.
        /// </summary>
        internal static string Indication_Sound_Vibro {
            get {
                return ResourceManager.GetString("Indication_Sound_Vibro", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Information.
        /// </summary>
        internal static string InformationStr {
            get {
                return ResourceManager.GetString("InformationStr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IR adapter unavailable. Check the connection adapter and try again..
        /// </summary>
        internal static string IR_adapter_is_not_found {
            get {
                return ResourceManager.GetString("IR_adapter_is_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Low Battery Voltage.
        /// </summary>
        internal static string LowVoltage {
            get {
                return ResourceManager.GetString("LowVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This software provides configuration and work with PM1703MO-1(A) device..
        /// </summary>
        internal static string ModuleDescription {
            get {
                return ResourceManager.GetString("ModuleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No IR devices found.
        /// </summary>
        internal static string No_devices_found {
            get {
                return ResourceManager.GetString("No_devices_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No software updates..
        /// </summary>
        internal static string No_Update_Message {
            get {
                return ResourceManager.GetString("No_Update_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Operation completed..
        /// </summary>
        internal static string Operation_completed {
            get {
                return ResourceManager.GetString("Operation_completed", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Reading from device. Please wait..
        /// </summary>
        internal static string Operation_Reading {
            get {
                return ResourceManager.GetString("Operation_Reading", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Writing to device. Please wait..
        /// </summary>
        internal static string Operation_Writing {
            get {
                return ResourceManager.GetString("Operation_Writing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Battery.
        /// </summary>
        internal static string Opreation_Battery {
            get {
                return ResourceManager.GetString("Opreation_Battery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please wait.
        /// </summary>
        internal static string Opreation_Progress {
            get {
                return ResourceManager.GetString("Opreation_Progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The radiation level is out of measure range.
        /// </summary>
        internal static string OverloadRate {
            get {
                return ResourceManager.GetString("OverloadRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на the overload of dose rate is finished.
        /// </summary>
        internal static string OverloadRateEnd {
            get {
                return ResourceManager.GetString("OverloadRateEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Processing Data.
        /// </summary>
        internal static string Processing_Data {
            get {
                return ResourceManager.GetString("Processing_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quick OFF.
        /// </summary>
        internal static string Quick_Off {
            get {
                return ResourceManager.GetString("Quick_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на the level of gamma radiation dropped below the first alarm threshold.
        /// </summary>
        internal static string RateAlarm1_Descent {
            get {
                return ResourceManager.GetString("RateAlarm1_Descent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на the dose rate of gamma radiation exceeding the first alarm threshold.
        /// </summary>
        internal static string RateAlarm1_Excess {
            get {
                return ResourceManager.GetString("RateAlarm1_Excess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на the level of gamma radiation dropped below the first alarm threshold.
        /// </summary>
        internal static string RateAlarm2_Descent {
            get {
                return ResourceManager.GetString("RateAlarm2_Descent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на the dose rate of gamma radiation exceeding the first alarm threshold.
        /// </summary>
        internal static string RateAlarm2_Excess {
            get {
                return ResourceManager.GetString("RateAlarm2_Excess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Chart Reading from Device.
        /// </summary>
        internal static string Reading {
            get {
                return ResourceManager.GetString("Reading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ready.
        /// </summary>
        internal static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зарегистрирован гамма-квант.
        /// </summary>
        internal static string Register_Gamma {
            get {
                return ResourceManager.GetString("Register_Gamma", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку Reset_dose_operation_success.
        /// </summary>
        internal static string Reset_dose_operation_success {
            get {
                return ResourceManager.GetString("Reset_dose_operation_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс дозы.
        /// </summary>
        internal static string ResetDose {
            get {
                return ResourceManager.GetString("ResetDose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Restart program for applying settings?.
        /// </summary>
        internal static string RestartProgramQuestion {
            get {
                return ResourceManager.GetString("RestartProgramQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Линейная шкала дозы гамма - излучения.
        /// </summary>
        internal static string Roentgen_Scale {
            get {
                return ResourceManager.GetString("Roentgen_Scale", resourceCulture);
            }
        }

        /// <summary>
        ///   Разрешить вывод на дисплей количества зарегистрированных гамма-квантов.
        /// </summary>
        internal static string Show_CPS {
            get {
                return ResourceManager.GetString("Show_CPS", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить вывод на дисплей значений накопленной дозы гамма - .
        /// </summary>
        internal static string Show_Dose {
            get {
                return ResourceManager.GetString("Show_Dose", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Показывать незначительные нули впереди индицируемых значений (напр. &quot;0123&quot; вместо &quot;123&quot;).
        /// </summary>
        internal static string Show_Prefix_0s {
            get {
                return ResourceManager.GetString("Show_Prefix_0s", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показывать накопленную дозу.
        /// </summary>
        internal static string Show_Temperature {
            get {
                return ResourceManager.GetString("Show_Temperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время до достижения порога D1 под в многопороговом режиме.
        /// </summary>
        internal static string Show_Time_Before_2_Threshold_Excess {
            get {
                return ResourceManager.GetString("Show_Time_Before_2_Threshold_Excess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить вывод на дисплей двух знаков после запятой.
        /// </summary>
        internal static string Show_Two_After_Comma {
            get {
                return ResourceManager.GetString("Show_Two_After_Comma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Серийный номер.
        /// </summary>
        internal static string SN_Title {
            get {
                return ResourceManager.GetString("SN_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The DevExpress.XtraPrinting library is not found..
        /// </summary>
        internal static string TheDevExpressXtraPrintingLibraryIsNotFound {
            get {
                return ResourceManager.GetString("TheDevExpressXtraPrintingLibraryIsNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку There_is_no_device_to_operate.
        /// </summary>
        internal static string There_is_no_device_to_operate {
            get {
                return ResourceManager.GetString("There_is_no_device_to_operate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This operation isn&apos;t supported for this type of the instrument..
        /// </summary>
        internal static string ThisOperationIsnTSupportedForThisTypeOfThe {
            get {
                return ResourceManager.GetString("ThisOperationIsnTSupportedForThisTypeOfThe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error! Can&apos;t connect to device.
        ///Please check IR COM adapter!.
        /// </summary>
        internal static string Unable_to_initialize_device_library {
            get {
                return ResourceManager.GetString("Unable_to_initialize_device_library", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Update.
        /// </summary>
        internal static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Error in update!.
        /// </summary>
        internal static string Update_error {
            get {
                return ResourceManager.GetString("Update_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешить индикацию вариации коэфф. чувствительности гамма-излуч..
        /// </summary>
        internal static string VariationCoeffIndication {
            get {
                return ResourceManager.GetString("VariationCoeffIndication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You&apos;ve tried to read the history from the instrument which hasn&apos;t been able to store information in the chosen format..
        /// </summary>
        internal static string YouVeTriedToReadTheHistoryFromTheInstrumen {
            get {
                return ResourceManager.GetString("YouVeTriedToReadTheHistoryFromTheInstrumen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You&apos;ve tried to record settings in the instrument other than one the chosen file belongs to. Do you want to transmit the settings in the dialog box (it may be harmful for the instrument) or transmit the settings only from the fields the instrument and the file coincide according to?.
        /// </summary>
        internal static string YouVeTriedToRecordSettingsInTheInstrumentO {
            get {
                return ResourceManager.GetString("YouVeTriedToRecordSettingsInTheInstrumentO", resourceCulture);
            }
        }
    }
}
