# Stand-in for the engine, which is not part of this source: it changes nothing on the machine.
# It speaks what ProgressWindow and DiagnosticService read: a session log in the logs folder, a
# LOGPATH: line, then a PROGRESS: [i/n] line per item, also written to the log.
param(
    [string]$Tier = "",
    [string]$Items = "",
    [switch]$Kiosk
)

$ids = @($Items -split ',' | ForEach-Object { $_.Trim() } | Where-Object { $_ })
if ($ids.Count -eq 0 -and -not $Kiosk) {
    Write-Output "ERROR: Nothing selected."
    exit 1
}

$logs = Join-Path ([Environment]::GetFolderPath('LocalApplicationData')) (Join-Path 'WinBaseline' 'logs')
New-Item -ItemType Directory -Force -Path $logs | Out-Null
$log = Join-Path $logs ("session-{0:yyyyMMdd-HHmmss}.log" -f (Get-Date))
Set-Content -Path $log -Value "Tier: $Tier; Kiosk: $Kiosk; password set: $([bool]$env:WINBASELINE_KIOSK_PASSWORD)"
Write-Output "LOGPATH: $log"

for ($i = 0; $i -lt $ids.Count; $i++) {
    $line = "PROGRESS: [$($i + 1)/$($ids.Count)] $($ids[$i])"
    Add-Content -Path $log -Value $line
    Write-Output $line
}
exit 0
