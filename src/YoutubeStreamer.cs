using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Resolves a page URL to a direct stream with yt-dlp, then plays that stream through the
/// VideoPlayer.
/// </summary>
public class YouTubeStreamer : MonoBehaviour
{
    private string youtubeUrl = "https://www.youtube.com/watch?v=dQw4w9WgXcQ";
    private VideoPlayer videoPlayer;
    private Coroutine cach;

    void Start()
    {
        // Initialize the VideoPlayer component
        videoPlayer = GetComponent<VideoPlayer>();
    }

    public void PlayVideo(string url = "https://www.youtube.com/watch?v=dQw4w9WgXcQ")
    {
        if(cach != null)
        {
            // Only one resolve-and-play coroutine runs; a new call stops the previous one.
            StopCoroutine(cach);
        }
        youtubeUrl = url;
        cach = StartCoroutine(PlayYouTubeVideo());
    }

    private IEnumerator PlayYouTubeVideo()
    {
        string directVideoUrl = "";

        // Path to yt-dlp executable OR download it at https://github.com/yt-dlp/yt-dlp/releases/tag/2025.01.12
        string ytDlpPath = Path.Combine(Application.dataPath, "Resources", "yt-dlp.exe");

        // yt-dlp.exe is looked up under Application.dataPath/Resources; without it playback stops
        // here.
        if (!File.Exists(ytDlpPath))
        {
            UnityEngine.Debug.LogError("yt-dlp.exe not found at path: " + ytDlpPath);
            yield break;
        }

        // Keep the URL a single argument that cannot be read as an option
        string safeUrl = (youtubeUrl ?? "").Replace("\"", "");

        // Start yt-dlp process
        ProcessStartInfo psi = new ProcessStartInfo
        {
            FileName = ytDlpPath,
            Arguments = $"-g -f \"best[ext=mp4][height<=720]\" -- \"{safeUrl}\"",
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            CreateNoWindow = true
        };

        // Output arrives through the events below instead of being read after exit.
        Process process = new Process
        {
            StartInfo = psi,
            EnableRaisingEvents = true
        };

        // Use temporary strings to store output and error
        string output = "";
        string error = "";

        // Subscribe to the OutputDataReceived event
        process.OutputDataReceived += (sender, args) =>
        {
            if (!string.IsNullOrEmpty(args.Data))
            {
                // Lines are joined with \n so the first URL can be split out after exit.
                output += args.Data + "\n";
            }
        };

        // Subscribe to the ErrorDataReceived event
        process.ErrorDataReceived += (sender, args) =>
        {
            if (!string.IsNullOrEmpty(args.Data))
            {
                error += args.Data + "\n";
            }
        };

        // Start the process and begin reading
        process.Start();
        // Both streams are read asynchronously so neither pipe fills and stalls yt-dlp.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        // Wait for the process to exit
        while (!process.HasExited)
        {
            // Polled once per frame instead of WaitForExit so the main thread keeps running.
            yield return null; // Wait for the process to exit
        }
        // Returns once the asynchronous output and error events have delivered every line.
        process.WaitForExit();

        // Check if the process exited successfully
        if (process.ExitCode == 0)
        {
            // Use the output content
            string[] urls = output.Split('\n');
            if (urls.Length > 0)
            {
                // -g prints the direct media URL on its own line; only the first line is used.
                directVideoUrl = urls[0].Trim();
            }
            else
            {
                UnityEngine.Debug.LogError("yt-dlp did not return any URLs.");
                yield break;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("yt-dlp error: " + error);
            yield break;
        }

        // Set the VideoPlayer to play the video
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = directVideoUrl;
        // Prepare runs asynchronously; isPrepared is polled each frame before Play.
        videoPlayer.Prepare();

        // Wait until the video is prepared
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }

        // Start playing the video
        videoPlayer.Play();
    }
}
