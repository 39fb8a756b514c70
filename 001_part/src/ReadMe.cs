/*
 * Holds project readme content as an asset: a title, an optional logo, a summary, and a list of
 * sections, each with a heading, a body, links and an icon.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "README", menuName = "ReadMe", order = 0)]
public class ReadMe : ScriptableObject
{
    [Header("Header")]
    [Tooltip("Big title at the top of the Inspector.")]
    public string title = "Project Readme";

    [Tooltip("Optional logo shown above the title.")]
    public Texture2D logo;

    [Tooltip("Short blurb / purpose statement for the project.")]
    [TextArea(3, 6)]
    public string summary = "Welcome to the project!";

    [Header("Sections")]
    public Section[] sections = System.Array.Empty<Section>();

    [System.Serializable]
    public struct Section
    {
        [Tooltip("Section header (e.g., Setup, Branching, CI, etc.)")]
        public string heading;

        [Tooltip("Body text (supports \n line breaks).")]
        [TextArea(3, 8)]
        public string body;

        /// <summary>
        /// Unlike sections, links has no initializer, so it can be null on a new Section.
        /// </summary>
        [Tooltip("Optional quick links rendered as buttons.")]
        public Link[] links;

        [Tooltip("Optional small icon to the left of the heading.")]
        public Texture2D icon;
    }

    [System.Serializable]
    public struct Link
    {
        public string label;

        [Tooltip("Full URL, e.g. https://example.com")]
        public string url;
    }
}
