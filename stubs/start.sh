#!/usr/bin/env bash
# Starts PluginUpdater.exe here as a plug-in would on Windows, with its stand-ins:
#   the update server (stubs/updateserver, served by python3 on localhost port 80),
#   what Windows would hold in the registry (written into Mono's registry),
#   msiexec and explorer.exe (stubs/bin, first on PATH; they log to $STUB_LOG).
# Usage: stubs/start.sh platform name guid [culture] [installationPath] [yes]
set -eu
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/../src/PluginUpdater/bin/Debug/net48/PluginUpdater.exe"
[ -f "$exe" ] || dotnet build "$here/../src/PluginUpdater" -v q >&2

locations=http://localhost/product/updatelocations/updatelocations.xml
answers() { python3 -c "import urllib.request; urllib.request.urlopen('$locations', timeout=2)" 2>/dev/null; }
if ! answers; then
  (cd "$here/updateserver" && nohup python3 -m http.server 80 --bind 127.0.0.1 >/dev/null 2>&1 &)
  for _ in $(seq 50); do answers && break; sleep 0.1; done
fi

# the update-location setting, the installed BelviLix for AutoCAD version, and the Uninstall keys of
# both registry views with the GUIDs of the installed old versions (the plug-in's and the executable's)
csharp -e '
var lm = Microsoft.Win32.Registry.LocalMachine;
lm.CreateSubKey(@"SOFTWARE\Welvidor Oy\Plugin Manager").SetValue("LocationListURL", "'"$locations"'");
lm.CreateSubKey(@"SOFTWARE\Welvidor Oy\BelviLix for AutoCAD").SetValue("Version", "20.2.0.15");
lm.CreateSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
lm.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{9D2E4B61-7A3C-4F0E-8B5D-1C6A2F3E4D5B}").SetValue("DisplayName", "BelviLix Tools 2.0");
lm.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{4B7C1D9E-2F3A-4E5B-9C6D-8A0F1E2D3C4B}").SetValue("DisplayName", "BelviLix Room Tool 2.5");
' >/dev/null

export PATH="$here/bin:$PATH"
if [ -n "${DISPLAY:-}" ]; then
  exec mono "$exe" "$@"
fi
exec xvfb-run -a mono "$exe" "$@"
