#!/usr/bin/env bash
# The project's one command, as root on Debian 12 with the .NET SDK: installs what is needed,
# builds every project, starts the blog (scripts/blog.sh) and the Twitter stand-in, and runs the
# tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
pkgs="mono-devel xvfb xauth"
dpkg -s $pkgs >/dev/null 2>&1 || {
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends $pkgs
}
bash scripts/blog.sh
dotnet build WordpressPlugin.sln
export TWITTER_STATUSES="$(mktemp -d)" http_proxy=http://127.0.0.1:8081 no_proxy=127.0.0.1,localhost
mono stubs/twitter/bin/Debug/net48/twitter.exe 8081 "$TWITTER_STATUSES" &
trap 'kill $!' EXIT
xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test WordpressPlugin.sln --no-build
