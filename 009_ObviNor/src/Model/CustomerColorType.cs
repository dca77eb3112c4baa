namespace ObviNor.Model
{
    /// <summary>A visitor type: its index as the server stores it and its name as the page shows it.</summary>
    public class CustomerColorType
    {
        public string colorIndex { get; set; }
        public string colorName { get; set; }
    }
}
