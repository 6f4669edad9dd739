#!/usr/bin/env bash
# Installs, starts and sets up the real WordPress blog from Debian's packages, served by
# `php -S 127.0.0.1:8080`: user admin, password "password", and a post (id 100) with comments of
# each status and custom fields (scripts/seed.php). Running it again changes nothing.
# `bash scripts/blog.sh fresh` drops the blog's database and sets it all up anew.
set -euo pipefail
cd "$(dirname "$0")"
pkgs="wordpress mariadb-server php-cli php-mysql php-xml curl"
dpkg -s $pkgs >/dev/null 2>&1 || {
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends $pkgs
}
service mariadb start >/dev/null
if [ "${1:-}" = fresh ]; then mysql -e "DROP DATABASE IF EXISTS wordpress"; fi
mysql -e "CREATE DATABASE IF NOT EXISTS wordpress;
  CREATE USER IF NOT EXISTS 'wordpress'@'localhost' IDENTIFIED BY 'wordpress';
  GRANT ALL ON wordpress.* TO 'wordpress'@'localhost';"
cat > /etc/wordpress/config-127.0.0.1.php <<'PHP'
<?php
define('DB_NAME', 'wordpress');
define('DB_USER', 'wordpress');
define('DB_PASSWORD', 'wordpress');
define('DB_HOST', 'localhost');
// php -S serves one request at a time: a scheduled run would block it.
define('DISABLE_WP_CRON', true);
PHP
url=http://127.0.0.1:8080
if ! curl -s -o /dev/null "$url/wp-login.php"; then
  nohup php -S 127.0.0.1:8080 -t /usr/share/wordpress >/tmp/wordpress-php.log 2>&1 &
  for _ in $(seq 50); do curl -s -o /dev/null "$url/wp-login.php" && break; sleep 0.2; done
fi
if ! curl -s "$url/wp-login.php" | grep -q user_login; then
  curl -s -o /dev/null "$url/wp-admin/install.php?step=2" --data-urlencode weblog_title="Plug-in Test Blog" \
    -d user_name=admin -d admin_password=password -d admin_password2=password -d pw_weak=1 \
    -d admin_email=admin@example.com -d blog_public=0
fi
php seed.php
