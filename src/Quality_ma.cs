/// <summary>
/// Quality levels whose numeric order is LOW &lt; MEDIUM &lt; HIGH.
/// </summary>
public enum Quality_ma
{
    LOW,
    MEDIUM,
    HIGH
}
