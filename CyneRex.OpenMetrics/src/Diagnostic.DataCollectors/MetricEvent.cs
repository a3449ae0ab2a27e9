namespace Diagnostic.DataCollectors;

/// <summary>
/// Тип события.
/// </summary>
public enum MetricEvent
{
    /// <summary>
    /// Создано новое событие.
    /// </summary>
    CreateComponent,

    /// <summary>
    /// Открыто событие из меню.
    /// </summary>
    AddActionFromMenu,

    /// <summary>
    /// На странице виден рекурдер.
    /// </summary>
    RecordAction,

    /// <summary>
    /// Запуск программы.
    /// </summary>
    OpenTool,

    /// <summary>
    /// Подключен браузер.
    /// Браузер стал активным.
    /// </summary>
    BrowserToolClick,

    /// <summary>
    /// Значение поля изменено.
    /// </summary>
    OpenBlock,

    /// <summary>
    /// Открыт проект.
    /// </summary>
    OpenProject,

    /// <summary>
    /// Отлажен проект.
    /// </summary>
    DebugProject,

    /// <summary>
    /// Перешел в параметры.
    /// </summary>
    SelectActionOption,

    /// <summary>
    /// Открыл настройки.
    /// </summary>
    OpenSettingsPage,

    /// <summary>
    /// Driver не упал.
    /// </summary>
    KeepAlive,

    /// <summary>
    /// Открыл настройки задачи.
    /// </summary>
    OpenTaskSettings,

    /// <summary>
    /// Запущен проект.
    /// </summary>
    StartDebugProject,

    /// <summary>
    /// Выполнено действие.
    /// </summary>
    ExecuteAction,

    /// <summary>
    /// Информация о железе.
    /// </summary>
    HardwareInfo,

    /// <summary>
    /// DeviceInfo.
    /// </summary>
    DeviceInfo,

    /// <summary>
    /// Проверка работоспособности.
    /// </summary>
    HealthCheck,

    /// <summary>
    /// Информация о потоках.
    /// </summary>
    ThreadInfo,
}
