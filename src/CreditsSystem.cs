using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;

[System.Serializable]
public class CreditsEntry
{
    public string role;
    public string name;
}

[System.Serializable]
public class CreditsData
{
    public List<CreditsEntry> credits;
}

/// <summary>
/// Builds one text block from a JSON credits list loaded from a Resources folder.
/// </summary>
public class CreditsSystem : MonoBehaviour
{
    /// <summary>
    /// The path is relative to a Resources folder and has no file extension.
    /// </summary>
    [Header("JSON Settings")]
    [SerializeField] string JSONPath = "CreditsData";

    [Header("UI Settings")]
    [SerializeField] TextMeshProUGUI creditsText;
    [SerializeField] bool RoleUppercase = true;

    [Dropdown("CharValues")] [SerializeField] string spacingBetweenNames;
    List<string> CharValues => new List<string>
    {
        "\n",
        ", ",
        "\t",
        "\n\n"
    };

    private void Start()
    {
        LoadAndDisplayCredits();
    }

    public void LoadAndDisplayCredits()
    {
        //Load JSON file
        TextAsset jsonFile = Resources.Load<TextAsset>(JSONPath);

        if (jsonFile == null)
        {
            Debug.LogError($"CreditsSystem: Could not load JSON file at path: {JSONPath}");
            return;
        }

        //Parse JSON into CreditsData
        CreditsData credits = JsonUtility.FromJson<CreditsData>(jsonFile.text);

        if (credits == null || credits.credits == null)
        {
            Debug.LogError("CreditsSystem: Failed to parse credits data from JSON.");
            return;
        }

        //Group credits by role
        //needed in case multiple people share the same role so they show up nicely
        var groupedByRole = credits.credits.GroupBy(entry => entry.role);

        // Roles appear in order of first appearance, and names within a role keep file order.
        string creditsDisplayString = "";

        //Loop trough grouped roles
        foreach (var group in groupedByRole)
        {
            //Converts role to uppercase if enabled
            string key;
            if(RoleUppercase)
            {
                // An entry without a role would make ToUpper throw here.
                key = group.Key.ToUpper();
            }
            else
            {
                key = group.Key;
            }

            //Pluralizes role if multiple people share that role
            if (group.Count() > 1)
            {
                // Appended after the case change, so two "Artist" entries give "ARTISTS" with
                // uppercase on and "ArtistS" with it off.
                key += "S";
            }

            //Builds the values string
            string values = string.Join(spacingBetweenNames, group.Select(entry => entry.name));


            // Each role becomes "ROLE:\n names\n", with names joined by the chosen separator.
            creditsDisplayString += $"{key}:\n {values}\n";
        }

        //Displays the credits
        if (creditsText != null)
        {
            creditsText.text = creditsDisplayString;
        }
        else
        {
            Debug.LogError("CreditsSystem: No TextMeshProUGUI component assigned to creditsText.");
        }
    }

}
