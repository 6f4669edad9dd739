<?php
// Puts the test post (id 100) into the blog through WordPress's own functions, if it is not there:
// the blog's title and tagline, two held comments, one approved, one spam, and custom fields (one key with a space, one
// starting with "_"). "php seed.php reset" deletes the post, its comments and fields first.
$_SERVER['HTTP_HOST'] = '127.0.0.1';
require '/usr/share/wordpress/wp-load.php';

if (($argv[1] ?? '') === 'reset')
    wp_delete_post(100, true);
if (get_post(100))
    exit;
update_option('blogname', 'Plug-in Test Blog');
update_option('blogdescription', 'Just another test blog');
$post = wp_insert_post(array('import_id' => 100, 'post_title' => 'Plug-in test post', 'post_author' => 1,
    'post_content' => 'A post with comments and custom fields.', 'post_status' => 'publish'));
$comments = array(
    array('Alice', 'alice@example.com', 'http://alice.example.com/', 'A held comment from Alice.', '0'),
    array('Bob', 'bob@example.com', 'https://bob.example.com/', 'A held comment from Bob.', '0'),
    array('Carol', 'carol@example.com', 'http://carol.example.com/', 'An approved comment from Carol.', '1'),
    array('Spammer', 'spam@example.com', 'http://spam.example.com/', 'Cheap pills, a spam comment.', 'spam'),
);
foreach ($comments as $c)
    wp_insert_comment(array('comment_post_ID' => $post, 'comment_author' => $c[0], 'comment_author_email' => $c[1],
        'comment_author_url' => $c[2], 'comment_content' => $c[3], 'comment_approved' => $c[4]));
add_post_meta($post, 'mood', 'happy');
add_post_meta($post, 'Mood Today', 'sunny');
add_post_meta($post, '_hidden_key', 'hidden');
