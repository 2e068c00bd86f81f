using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the host's part: loads Level0 on the engine stand-in, then reads standard input one line
/// a step (an optional frame count, 30 a second, then what is held: W A S D Q R, Mouse0, R1 R2
/// Cross, LeftStickX=v, LeftStickY=v, Look=deg for the headset's yaw) and prints a status line.
/// </summary>
public static class Program
{
    static readonly string[] States = { "Appear", "Shoot", "Reload", "Run", "Idle" };

    public static void Main()
    {
        EngineHost.SetSceneBuilder("Level0", Level0.Build);
        SceneManager.LoadScene("Level0");
        EngineHost.Step(0);
        float time = 0, look = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.StartsWith("#")) continue;
            int frames = 1;
            var held = new List<string>();
            var axes = new Dictionary<string, float>();
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = word.Split('=');
                if (int.TryParse(word, out int n)) frames = n;
                else if (pair[0] == "Look") look = float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture);
                else if (pair.Length == 2) axes[pair[0]] = float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture);
                else held.Add(word);
            }
            EngineHost.SetInput(held, axes);
            for (int i = 0; i < frames; i++)
            {
                GameObject.Find("Face").transform.localRotation = Quaternion.Euler(0, look, 0);
                EngineHost.Step(1 / 30f);
                time += 1 / 30f;
            }
            Console.WriteLine(Status(time));
        }
    }

    static string Status(float time)
    {
        MCController mc = GameObject.FindWithTag("MC").GetComponent<MCController>();
        Weapon weapon = mc.currentWeapon;
        Animator animator = weapon.GetComponent<Animator>();
        var status = new StringBuilder(string.Format("t={0:F2} {1} HP={2} pos={3} weapon={4} ammo={5} anim={6}",
            time, mc.status, mc.CurHP, mc.Position, weapon.weaponName, weapon.currentAmmo,
            Array.Find(States, s => CUtility.IsAnimation(animator, s))));
        if (mc.textMid.gameObject.activeSelf)
            status.Append(" text=\"" + mc.textMid.text + "\"");
        AudioSource music = GameObject.Find("CAudioManager").GetComponent<AudioSource>();
        if (music.isPlaying)
            status.Append(" music=" + music.clip.name);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            status.AppendFormat(" {0}(HP={1} pos={2})", enemy.name, enemy.GetComponent<Enemy>().HP, enemy.transform.position);
        return status.ToString();
    }
}
